/*
 * Drives the whole editor through the shared EditorFixture. Test bodies that touch GL or input run
 * through fx.Run on the thread that made the context. Each step sends real X input, calls Pump to
 * deliver the events, Update to act on them, and Render to redraw and capture a frame. All tests
 * share one editor, so any state a test changes carries into later tests. Pixel checks read the
 * captured frame counted from the top left, while Texels reads a texture back counted from its
 * bottom left.
 */
using System;
using System.Drawing;
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xeno.Core;
using Xeno.Filter;
using Xeno.GUI;
using Xunit;

namespace Xeno.Tests
{
    [Collection("Editor")]
    public class EditorTests
    {
        readonly EditorFixture fx;
        /// <summary>
        /// Every test reads the same editor through the fixture.
        /// </summary>
        TestIde Ide { get { return fx.Ide; } }

        public EditorTests(EditorFixture fixture)
        {
            fx = fixture;
        }

        [Fact]
        public void StartsWithTheFiveGroupsAndTheEditScene()
        {
            Assert.StartsWith("Xeno3D Community Technology Preview 1", Ide.Title);
            Assert.Equal(new Size(1480, 900), Ide.ClientSize);
            XenoNode[] groups = { Ide.GameGroup, Ide.SceneGroup, Ide.ProjectGroup, Ide.ToolGroup, Ide.PropGroup };
            Assert.Equal(new[] { "Game View", "Scene Graph", "Project Graph", "Tools", "Properties" },
                         groups.Select(g => ((XuiGroup)g.Widget).Title));

            string[] names = Ide.EditScene.RootNode.Nodes.Select(n => n.Name).ToArray();
            Assert.Equal(new[] { "Room", "Floor", "Spider_0_Root", "Spider_1_Root", "Spider_2_Root", "Spider_3_Root",
                                 "Spider_4_Root", "TestModel_Root", "DirLight2" }, names);
            Assert.IsType<FilterDOF>(Ide.EditScene.Filters[0]);
            Assert.IsType<FilterBloom>(Ide.EditScene.Filters[1]);
            Assert.Contains("FPS:", fx.StartLog);

            // The group's title is drawn along its top: light text on the dark title bar.
            bool lit = false;
            // Scans a 50 by 12 pixel patch of the captured start frame; one pixel with red above
            // 200 is enough to pass.
            for (int x = 10; x < 60; x++)
                for (int y = 6; y < 18; y++)
                    lit |= Ide.Pixel(x, y).R > 200;
            Assert.True(lit);
        }

        [Fact]
        public void WMovesTheViewForwardSBackAndTheMouseTurnsIt()
        {
            // A null name makes Xlib open the display named by the DISPLAY environment variable.
            XInput input = new XInput(null);
            fx.Run(() =>
            {
                Point centre = Ide.OnScreen(400, 400);
                // Parks the pointer and lets one Update take in that move, so the later mouse
                // offset is measured from this point.
                input.MoveTo(centre);
                Ide.Pump();
                Ide.Update();

                Matrix4 view = Ide.View.WorldMatrix;
                // The key is held across a single Update, so only one movement step is taken.
                input.Key(XInput.KeyW, true);
                Ide.Update();
                input.Key(XInput.KeyW, false);
                // The camera looks down its own -Z: W goes 0.2 that way, S back.
                Vector3 step = Vector3.TransformPosition(Ide.View.LocalPosition, view);
                Assert.Equal(-0.2f, step.Z, 3);
                Assert.Equal(0, step.X, 3);

                view = Ide.View.WorldMatrix;
                input.Key(XInput.KeyS, true);
                Ide.Update();
                input.Key(XInput.KeyS, false);
                Assert.Equal(0.2f, Vector3.TransformPosition(Ide.View.LocalPosition, view).Z, 3);

                float yaw = Ide.CamYaw, pitch = Ide.CamPitch;
                Vector3 facing = Ide.View.Direction;
                // Moves 15 pixels right and 5 down; yaw and pitch are each expected to drop by
                // exactly that many units.
                input.MoveTo(new Point(centre.X + 15, centre.Y + 5));
                Ide.Pump();
                Ide.Update();
                Assert.Equal(yaw - 15, Ide.CamYaw);
                Assert.Equal(pitch - 5, Ide.CamPitch);
                Assert.NotEqual(facing, Ide.View.Direction);
            });
        }

        [Fact]
        public void ClickOnASelectorRowShowsThatNodeInTheGrid()
        {
            XInput input = new XInput(null);
            fx.Run(() =>
            {
                // Rows from the top of the selector: EditScene, Room, Floor.
                Vector3 at = Ide.SceneSelector.WorldPosition;
                // Aims at the middle of row 2, which is 2 * 16 + 8 = 40 pixels below the
                // selector's top; Click turns that into 40 / 16 = 2, the Floor row.
                input.MoveTo(Ide.OnScreen((int)at.X + 30, (int)at.Y + 2 * XuiGraphSelector.RowHeight + 8));
                // Press and release are each pumped and updated; the press triggers the click, and
                // the release clears WasDown so later clicks still register.
                input.LeftButton(true);
                Ide.Pump();
                Ide.Update();
                input.LeftButton(false);
                Ide.Pump();
                Ide.Update();

                // The selection has to reach the property grid, not just mark the row.
                Assert.Same(Ide.Floor, Ide.PropGrid.Widget.UserNode);
                Assert.Equal(2, ((XuiGraphSelector)Ide.SceneSelector.Widget).Selected);
                Assert.Equal("Floor", ((XuiPropGrid)Ide.PropGrid.Widget).Lines()[0]);
            });
        }

        [Fact]
        public void PropertyGridShowsItsNodeAndNothingWithout()
        {
            fx.Run(() =>
            {
                XuiPropGrid grid = (XuiPropGrid)Ide.PropGrid.Widget;
                XenoNode shown = grid.UserNode;
                Vector3 at = Ide.PropGrid.WorldPosition;
                // Redraws, then looks for any dark pixel (red below 128) in a 118 by 58 pixel area
                // inside the grid's top left, where listed lines would appear.
                Func<bool> anyText = () =>
                {
                    Ide.Render();
                    for (int y = 2; y < 60; y++)
                        for (int x = 2; x < 120; x++)
                            if (Ide.Pixel((int)at.X + x, (int)at.Y + y).R < 128)
                                return true;
                    return false;
                };

                grid.UserNode = null;
                Assert.Empty(grid.Lines());
                Assert.False(anyText());

                // A fresh node with one text field module, whose listed properties the grid is
                // expected to show. The lines are trimmed before comparison, so indentation does
                // not count.
                XenoNode node = XenoFactory.Node.PrepNode("GridNode", null);
                XuiTextField field = new XuiTextField(new Vector2(50, 20), "hint");
                node.AddModule = field;
                field.Text = "abc";
                grid.UserNode = node;
                Assert.Equal(new[] { "GridNode", "XenoModule", "Hint: hint", "Text: abc", "TickRate: 250" },
                             grid.Lines().Select(l => l.Trim()));
                Assert.True(anyText());
                // Puts the original node back, since later tests share this grid.
                grid.UserNode = shown;
            });
        }

        [Fact]
        public void GameViewHoldsTheFilteredEditSceneAndLeavesTheViewport()
        {
            fx.Run(() =>
            {
                Ide.Render();
                int[] viewport = new int[4];
                GL.GetInteger(GetPName.Viewport, viewport);
                // After a full render the viewport must cover the whole 1480 by 900 client area
                // again, even though the game view and its filters set smaller viewports while
                // drawing.
                Assert.Equal(new[] { 0, 0, 1480, 900 }, viewport);

                // The rectangle's centre shows the centre of the last filter's Output.
                XenoTexture2D output = Ide.EditScene.Filters.Last().Output;
                Color texel = Texels(output)(output.Width / 2, output.Height / 2);
                Vector3 at = Ide.SceneView.WorldPosition;
                Vector3 size = Ide.SceneView.Widget.Size;
                Color centre = Ide.Pixel((int)(at.X + size.X / 2), (int)(at.Y + size.Y / 2));
                // A difference of up to 12 levels per channel is allowed between screen pixel and
                // texel, because the texture is stretched onto the rectangle.
                Assert.InRange(centre.R - texel.R, -12, 12);
                Assert.InRange(centre.B - texel.B, -12, 12);
                // Below the rectangle the group's own panel shows.
                Assert.Equal(Color.Gainsboro.ToArgb(), Ide.Pixel((int)at.X + 5, (int)(at.Y + size.Y + 10)).ToArgb());
            });
        }

        /// <summary>
        /// The texture read back once; texels counted from its bottom left, as GL counts them.
        /// </summary>
        public static Func<int, int, Color> Texels(XenoTexture2D texture)
        {
            // Four bytes per texel, RGBA.
            byte[] data = new byte[texture.Width * texture.Height * 4];
            GL.BindTexture(TextureTarget.Texture2D, texture.Texture);
            GL.GetTexImage(TextureTarget.Texture2D, 0, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, data);
            GL.BindTexture(TextureTarget.Texture2D, 0);
            return (x, y) =>
            {
                // No row flip here, unlike TestIde.Pixel. For a 256-wide texture, texel (3,1)
                // starts at byte (1 * 256 + 3) * 4 = 1036.
                int i = (y * texture.Width + x) * 4;
                // The bytes run R, G, B, A, while FromArgb takes alpha first.
                return Color.FromArgb(data[i + 3], data[i], data[i + 1], data[i + 2]);
            };
        }
    }
}
