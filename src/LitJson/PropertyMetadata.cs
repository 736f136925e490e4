/*
 * Holds a reflected member, a flag for whether it is a field rather than a property, and the
 * member's type.
 */
using System;
using System.Reflection;


namespace LitJson
{
    internal struct PropertyMetadata {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
