/*
 * A callback with no arguments and no result: what a popup, an ad, a login check or a jump
 * calls back when it is done.
 */
public delegate void EventDelegate();
