/*
 * Holds a protected Transform _view and exposes it read-only as View.
 */
using UnityEngine;


public class BasicGUIObject
{
    protected Transform _view;
    

    
    public Transform View
    {
        get { return _view; }
    }

}
