/*
 * Holds six public string fields, cash1 through cash6, with no behavior.
 */
using System;

public class NonceVO
{
    public String cash1;
    public String cash2;
    public String cash3;
    public String cash4;
    public String cash5;
    public String cash6;
}
