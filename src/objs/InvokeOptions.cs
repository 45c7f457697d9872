/*
 * Declares two delegates with no return value, one taking an object and one taking nothing;
 * StartShowImage and ShowImage marshal themselves through the first.
 */
using System.Windows.Forms;

namespace ClientLib.objs
{
    public delegate void InvokeAnyMethod(object obj);
    public delegate void InvokeAnyMethodNopr();
}
