// Stand-in for CsGL (CsGL.OpenGL), a renderer that cannot be had here: OpenGLControl calls glDraw
// when it paints, and the gl calls draw nothing.
using System.Windows.Forms;

namespace CsGL.OpenGL
{
    public class OpenGLControl : UserControl
    {
        public virtual void glDraw()
        {
        }

        protected virtual void InitGLContext()
        {
        }

        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            InitGLContext();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            glDraw();
        }
    }

    public static class OpenGL
    {
        public const uint GL_COLOR_BUFFER_BIT = 0x4000;
        public const uint GL_DEPTH_BUFFER_BIT = 0x0100;
        public const uint GL_TRIANGLES = 0x0004;

        public static void glClear(uint mask) { }
        public static void glLoadIdentity() { }
        public static void glTranslatef(float x, float y, float z) { }
        public static void glBegin(uint mode) { }
        public static void glVertex3f(float x, float y, float z) { }
        public static void glEnd() { }
        public static void glFlush() { }
    }
}
