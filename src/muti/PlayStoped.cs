/*
 * Declares a delegate that takes one object and returns nothing.
 */
namespace ClientLib.muti
{
    public delegate void PlayStoped(object obj);
}
