/*
 * Plain stand-in for the UnbiasedTime plug-in (a clock the player cannot wind forward): it is
 * the machine's clock, which a test may move with Offset.
 */
using System;

public class UnbiasedTime
{
    static UnbiasedTime s_Instance;
    public static UnbiasedTime Instance { get { return s_Instance ?? (s_Instance = new UnbiasedTime()); } }

    /// <summary>Added to the machine's clock; a test moves time on with it.</summary>
    public TimeSpan Offset = TimeSpan.Zero;

    public DateTime Now() { return DateTime.Now + Offset; }
}
