/*
 * Names four list scroll states: fling, idle, touch scroll and hide.
 */
namespace Mobile3.Droid.Renders
{
    public enum ListScrollState { Fling, Idle, TouchScroll, Hide }
}
