/*
 * Declares only FinishHandler, a callback that takes one object argument.
 */
using UnityEngine;

public class ControlCenter
{
    public delegate void FinishHandler(object obj);
}
