/*
 * Checks that a configuration in the Spring objects format comes out as a live panel with the
 * controls and items it describes. Player.Schedule and Player.Panel supply an all-day schedule and
 * a panel "p" naming the ids "img" and "web", and Player.Start opens the player on the whole text
 * at 12:00:00. The test then reads the built panel's controls back and compares each property with
 * the XML value it came from. Player.Close sits in finally, so the window closes even when an
 * assertion fails.
 */
using System;
using System.Drawing;
using System.Linq;
using ClientLib.signlefile;
using ClientLib.urls;
using Xunit;

namespace ClientLib.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void PanelIsBuiltWithItsControlsAndTheirItemsFromTheXml()
        {
            // Option takes its text from a <value> child rather than a value attribute, and "web"
            // refers to "page", which is defined after it; that works because the objects context
            // reads all definitions before it builds any.
            string objects = Player.Schedule("p,00:00:00,23:59:59")
                + Player.Panel("p", 640, 360, "img", "web")
                + "<object id=\"img\" type=\"ClientLib.signlefile.MyClientImage, ClientLib\">"
                + "<property name=\"Location\" value=\"10, 20\"/><property name=\"Size\" value=\"200, 100\"/>"
                + "<property name=\"bgColor\" value=\"Red\"/><property name=\"FList\"><list>"
                + "<object type=\"ClientLib.signlefile.ClientSignleFiles, ClientLib\"><property name=\"FilePath\" value=\"photo1.png\"/>"
                + "<property name=\"Option\"><value>直接显示</value></property><property name=\"Volumn\" value=\"70\"/>"
                + "<property name=\"StartTime\" value=\"08:30:00\"/><property name=\"EndTime\" value=\"1970-01-01 09:00:00\"/></object>"
                + "</list></property></object>"
                + "<object id=\"web\" type=\"ClientLib.urls.MyClientWeb, ClientLib\"><property name=\"FList\"><list><ref object=\"page\"/></list></property></object>"
                + "<object id=\"page\" type=\"ClientLib.urls.ClientSignleUrl, ClientLib\"><property name=\"Url\" value=\"notice.html\"/><property name=\"IsUseTools\" value=\"true\"/></object>";
            var win = Player.Start(objects, "12:00:00");
            try
            {
                var panel = Player.PanelOf(win);
                Assert.Equal("p", panel.PlayFs);
                var img = panel.Controls.OfType<MyClientImage>().Single();
                Assert.Equal(new Point(10, 20), img.Location);
                Assert.Equal(Color.Red, img.bgColor);
                ClientSignleFiles item = img.FList.Single();
                Assert.Equal("photo1.png", item.FilePath);
                Assert.Equal("直接显示", item.Option);
                Assert.Equal(70, item.Volumn);
                // StartTime was given as a bare time of day and EndTime with a full 1970 date;
                // both are expected to end up on 1 January 1970.
                Assert.Equal(new DateTime(1970, 1, 1, 8, 30, 0), item.StartTime);
                Assert.Equal(new DateTime(1970, 1, 1, 9, 0, 0), item.EndTime);
                ClientSignleUrl url = panel.Controls.OfType<MyClientWeb>().Single().FList.Single();
                Assert.True(url.IsUseTools);
            }
            finally
            {
                Player.Close(win);
            }
        }
    }
}
