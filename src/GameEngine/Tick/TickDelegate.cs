/*
 * Declares TickDelegate, a callback type that takes no arguments and returns nothing.
 */
namespace GameEngine.Tick
{
    public delegate void TickDelegate();
}
