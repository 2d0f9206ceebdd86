/*
 * The phases of a throw-in that Stick.throwin takes: none, winding up, the ball released.
 */
public static class ThrowPhase
{
    public const int None = 0;
    public const int WindUp = 1;
    public const int Throw = 2;
}
