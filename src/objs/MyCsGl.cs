/*
 * OpenGL control, built on CsGL, that draws a single triangle each time glDraw runs; context setup
 * and resizing are left to the base control.
 */
using System;
using CsGL.OpenGL;

namespace ClientLib.objs
{
    public class MyCsGl:OpenGLControl
    {
        public override void glDraw()
        {
            base.glDraw();
            // Clearing the buffers and resetting the matrix on every draw keeps transforms from
            // building up across frames.
            OpenGL.glClear(OpenGL.GL_COLOR_BUFFER_BIT | OpenGL.GL_DEPTH_BUFFER_BIT);
            OpenGL.glLoadIdentity();
            // Moves the scene 6 units along -Z, so the triangle, whose corners lie within ±1, sits
            // in front of the viewer.
            OpenGL.glTranslatef(0f, 0f, -6f);
            OpenGL.glBegin(OpenGL.GL_TRIANGLES);
            OpenGL.glVertex3f(0f, 1f, 0f);
            OpenGL.glVertex3f(-1f, -1f, 0f);
            OpenGL.glVertex3f(1f, -1f, 0f);
            OpenGL.glEnd();
            OpenGL.glFlush();
        }
        protected override void InitGLContext()
        {
            base.InitGLContext();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }
    }
}
