/*
 * These tests drive the engine's mesh, import, text, widget, filter and physics code inside the
 * shared running editor, mostly through fx.Run. The tests that draw go through Drawing, which puts
 * the editor's view camera at the origin for the duration and restores it afterwards, even on
 * failure. Quad builds the scenes: white textured quads at chosen depths, plus one directional
 * light per graph. Results are read back from screen captures (Ide.Capture, then Ide.Pixel) or
 * from texture texels through EditorTests.Texels. Keyboard and mouse input goes through XInput,
 * followed by Ide.Pump and PerformUpdate.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xeno.Core;
using Xeno.Core.XenoText;
using Xeno.Filter;
using Xeno.GUI;
using Xeno.Module;
using Xeno.Physics;
using Xunit;

namespace Xeno.Tests
{
    /// <summary>
    /// The engine's parts, each on what the test builds, beside the running editor (whose view
    /// camera they draw from, set at the origin looking down -Z).
    /// </summary>
    [Collection("Editor")]
    public class EngineTests
    {
        /// <summary>
        /// The fixture xunit passes in for the "Editor" collection, so every test here works on the
        /// same editor, and state a test changes stays changed for later tests unless it restores
        /// it.
        /// </summary>
        readonly EditorFixture fx;
        TestIde Ide { get { return fx.Ide; } }

        public EngineTests(EditorFixture fixture)
        {
            fx = fixture;
        }

        /// <summary>
        /// Saves the view's position and rotation, zeroes them so quad depths and screen positions
        /// are predictable, runs draw, then puts the old pose back.
        /// </summary>
        void Drawing(Action draw)
        {
            fx.Run(() =>
            {
                Vector3 position = Ide.View.LocalPosition;
                Matrix4 rotation = Ide.View.LocalRotation;
                Ide.View.LocalPosition = Vector3.Zero;
                Ide.View.LocalRotation = Matrix4.Identity;
                // The finally block restores the camera even when an assertion throws, so one
                // failing test cannot move the editor view under the tests that follow.
                try { draw(); }
                finally
                {
                    Ide.View.LocalPosition = position;
                    Ide.View.LocalRotation = rotation;
                }
            });
        }

        /// <summary>
        /// The texture is pure white, so a lit quad's colour comes from its lights alone, or from a
        /// diffuse map swapped in later.
        /// </summary>
        static XenoTexture2D White()
        {
            Bitmap bitmap = new Bitmap(4, 4);
            Graphics.FromImage(bitmap).Clear(Color.White);
            return new XenoTexture2D(bitmap);
        }

        /// <summary>
        /// A white quad facing the camera at distance d; with a light at the origin beside it.
        /// </summary>
        static XenoNode Quad(XenoGraph graph, string name, float x0, float x1, float y0, float y1, float d)
        {
            // The four corners sit at z = -d with normal +Z, facing a camera at the origin.
            // Triangles 0,1,2 and 2,3,0 split the rectangle along its (x0,y0)-(x1,y1) diagonal.
            // For example, Quad(graph, "MeshQuad", -1, 1, -1, 1, 5) is a 2×2 square five units
            // ahead.
            XenoNode node = XenoFactory.Node.Mesh(name, graph.RootNode);
            Vector3 n = new Vector3(0, 0, 1);
            node.Mesh.AddVertices = new[] {
                new XenoVertex(new Vector3(x0, y0, -d), n, Vector3.Zero), new XenoVertex(new Vector3(x1, y0, -d), n, Vector3.Zero),
                new XenoVertex(new Vector3(x1, y1, -d), n, Vector3.Zero), new XenoVertex(new Vector3(x0, y1, -d), n, Vector3.Zero) };
            node.Mesh.AddTri(0, 1, 2);
            node.Mesh.AddTri(2, 3, 0);
            node.MeshRenderer.Material.DiffuseMap = White();
            // A light is added only when the graph has none. A second Quad in the same graph, as
            // in the depth-of-field test, shares the first one's light.
            if (graph.RootNode.AllWithType(typeof(XenoMod_Light), null).Count == 0)
                XenoFactory.Light.Directional(name + "_Light", graph.RootNode);
            return node;
        }

        static Color Texel(XenoTexture2D texture, int x, int y)
        {
            // Each call fetches a new lookup from EditorTests.Texels. Loops over many pixels fetch
            // the lookup once instead, as the depth-of-field test does.
            return EditorTests.Texels(texture)(x, y);
        }

        [Fact]
        public void ImportObjKeepsTrianglesScalesPositionsAndDropsOtherFaces()
        {
            string path = Path.Combine(Path.GetTempPath(), "xeno_import_test.obj");
            // Four positions, two uvs and one normal. The five faces are a full triangle, a
            // triangle with a trailing space, a quad, a positions-only triangle and a triangle
            // with normals but no uvs.
            File.WriteAllLines(path, new[] {
                "mtllib none.mtl", "v 1 2 3", "v 4 5 6", "v 7 8 9", "v 1 1 1",
                "vt 0.5 0.25", "vt 1 0", "vn 0 1 0",
                "f 1/1/1 2/2/1 3/1/1", "f 3/1/1 4/2/1 1/1/1 ", "f 1/1/1 2/1/1 3/1/1 4/1/1", "f 1 2 3", "f 2//1 3//1 4//1" });
            fx.Run(() =>
            {
                // Numbers read the same where the culture's decimal point is a comma.
                System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // The culture is swapped only around the import and put back in finally, so other
                // code on this thread keeps its own culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                XenoNode node;
                try { node = XenoImport.ImportObj(path, "Imported", null, new Vector3(2, 2, 2)); }
                finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
                Assert.Equal("Imported_Root", node.Name);
                // Only the four triangles are kept (the quad is dropped), and each corner gets its
                // own vertex: 4 × 3 = 12.
                Assert.Equal(12, node.Mesh.Vertices.Count);
                Assert.Equal(4, node.Mesh.Triangles.Count);
                // Position 1 is (1, 2, 3), which the (2, 2, 2) scale makes (2, 4, 6).
                Assert.Equal(new Vector3(2, 4, 6), node.Mesh.Vertices[0].Position);
                Assert.Equal(new Vector3(0, 1, 0), node.Mesh.Vertices[0].Normal);
                Assert.Equal(new Vector3(0.5f, 0.25f, 0), node.Mesh.Vertices[0].Tex0);
                // The second triangle owns vertices 3, 4 and 5, which shows that no corners are
                // shared between faces.
                Assert.Equal(new[] { 3, 4, 5 }, new[] { node.Mesh.Triangles[1].V1, node.Mesh.Triangles[1].V2, node.Mesh.Triangles[1].V3 });
                // A corner without uv or normal takes zero for it.
                Assert.Equal(new Vector3(2, 4, 6), node.Mesh.Vertices[6].Position);
                Assert.Equal(Vector3.Zero, node.Mesh.Vertices[6].Normal);
                // Vertex 9 is the first corner of "f 2//1 3//1 4//1": position 2, (4, 5, 6),
                // doubled, with normal 1 and no uv.
                Assert.Equal(new Vector3(8, 10, 12), node.Mesh.Vertices[9].Position);
                Assert.Equal(new Vector3(0, 1, 0), node.Mesh.Vertices[9].Normal);
                Assert.Equal(Vector3.Zero, node.Mesh.Vertices[9].Tex0);
            });
        }

        [Fact]
        public void PyramidBoundsAndFlippedNormals()
        {
            fx.Run(() =>
            {
                // A pyramid of size 2 has four base corners and an apex, two base triangles and
                // four sides, and spans -2..2 in X and Z and 0..2 in Y.
                XenoNode node = XenoFactory.Mesh.Pyramid(XenoFactory.Node.Mesh("TestPyramid", null), 2);
                Assert.Equal(5, node.Mesh.Vertices.Count);
                Assert.Equal(6, node.Mesh.Triangles.Count);
                Assert.Equal(new[] { new Vector3(-2, 0, -2), new Vector3(2, 2, 2) }, node.Mesh.BoundingBox);
                // The second vector of the pyramid's vertices is their texture coordinate.
                Assert.Equal(new Vector3(1, 1, 0), node.Mesh.Vertices[2].Tex0);

                // The added vertex gets index 5. Flipping must reach vertices added after the
                // pyramid was built.
                node.Mesh.AddVertex = new XenoVertex(Vector3.Zero, Vector3.UnitY, Vector3.Zero);
                node.Mesh.FlipNormals = true;
                Assert.Equal(-Vector3.UnitY, node.Mesh.Vertices[5].Normal);
                // Assert.Throws checks the exact type, so building on a node with no mesh must
                // throw a plain Exception, not a subclass.
                Assert.Throws<Exception>(() => XenoFactory.Mesh.Pyramid(XenoFactory.Node.PrepNode("NoMesh", null), 1));

                // A turned node stays where it is put, and faces the way it is given.
                node.LocalPosition = new Vector3(5, 0, 0);
                node.Rotate(0, 90, 0);
                // The origin carried through the world matrix must land on (5, 0, 0): turning
                // about Y must not move the translation.
                Assert.True((Vector3.TransformPosition(Vector3.Zero, node.WorldMatrix) - node.LocalPosition).Length < 1e-4f);
                Vector3 facing = Vector3.Normalize(new Vector3(1, -1, 2));
                // The set direction is (1, -1, 2)/√6, and reading it back must give the same unit
                // vector within 1e-4.
                node.Direction = facing;
                Assert.True((node.Direction - facing).Length < 1e-4f, node.Direction.ToString());
            });
        }

        [Fact]
        public void MeshIsDrawnOncePerLightThroughItsMaterialInsideAGraphView()
        {
            Drawing(() =>
            {
                XenoGraph graph = new XenoGraph("MeshGraph");
                XenoNode quad = Quad(graph, "MeshQuad", -1, 1, -1, 1, 5);
                // The graph's only light is the one Quad just added, so it is the last child of
                // the root.
                graph.RootNode.Nodes.Last().Light.DiffuseColor = Color.Red;
                // The view's size and position put screen pixel (200, 200) inside it, on the
                // quad's image.
                XenoNode view = XenoFactory.Xui.GraphView("MeshView", null, new Vector2(100, 100), new Vector2(200, 200), graph);

                Func<int, int, Color> draw = (x, y) =>
                {
                    // PushAttrib saves the clear colour, so the black clear here does not change
                    // the colour the editor clears with afterwards.
                    GL.PushAttrib(AttribMask.ColorBufferBit);
                    GL.ClearColor(Color.Black);
                    GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                    GL.PopAttrib();
                    view.PerformRender();
                    Ide.Capture();
                    return Ide.Pixel(x, y);
                };
                Color lit = draw(200, 200);
                Assert.True(lit.R > 200 && lit.G < 40, lit.ToString());
                // Around the mesh the view shows the clear colour; outside it nothing is drawn.
                Assert.Equal(Color.MidnightBlue.ToArgb(), Ide.Pixel(105, 105).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), Ide.Pixel(50, 50).ToArgb());

                // The second light adds a second pass. Red plus lime on a white texture gives
                // yellow: high R and G, low B.
                XenoNode green = XenoFactory.Light.Directional("MeshGreen", graph.RootNode);
                green.Light.DiffuseColor = Color.Lime;
                lit = draw(200, 200);
                Assert.True(lit.R > 200 && lit.G > 200 && lit.B < 40, lit.ToString());

                // Textures keep their colours, from a bitmap and from a file.
                Bitmap red = new Bitmap(2, 2);
                Graphics.FromImage(red).Clear(Color.Red);
                Assert.Equal(Color.Red.ToArgb(), Texel(new XenoTexture2D(red), 0, 0).ToArgb());
                string file = Path.Combine(Path.GetTempPath(), "xeno_red.png");
                red.Save(file);
                XenoTexture2D fromFile = new XenoTexture2D(file);
                Assert.Equal(Color.Red.ToArgb(), Texel(fromFile, 0, 0).ToArgb());
                // A red texture under yellow light keeps only its red, so the pixel goes back to
                // red.
                quad.MeshRenderer.Material.DiffuseMap = fromFile;
                lit = draw(200, 200);
                Assert.True(lit.R > 200 && lit.G < 40, lit.ToString());

                // An effect's vec2 array takes its vectors.
                string shader = Path.Combine(Path.GetTempPath(), "xeno_vec2s.fragment");
                // The shader writes both array elements into the colour, so the uniform stays in
                // use and keeps a location.
                File.WriteAllText(shader, "#version 120\nuniform vec2 Offsets[2];\nvoid main() { gl_FragColor = vec4(Offsets[0], Offsets[1]); }\n");
                XenoEffect effect = new XenoEffect("", shader);
                effect.Use();
                effect.SetVec2s("Offsets", new[] { new Vector2(1, 2), new Vector2(3, 4) });
                int program;
                // The program is read back while the effect is in use, before Fin, so it is the
                // effect's own program.
                GL.GetInteger(GetPName.CurrentProgram, out program);
                float[] second = new float[2];
                // Element 1 is read back by its own name and must hold (3, 4).
                GL.GetUniform(program, GL.GetUniformLocation(program, "Offsets[1]"), second);
                effect.Fin();
                Assert.Equal(new[] { 3f, 4f }, second);
            });
        }

        [Fact]
        public void TextIsDrawnInItsColourOnNothing()
        {
            fx.Run(() =>
            {
                // The width and height are measured in pixels, and empty text has no width.
                XenoTextCache cache = XenoText.CreateText("Floor");
                Assert.InRange(cache.Width, 25, 80);
                Assert.InRange(cache.Height, 10, 30);
                XenoTextCache empty = XenoText.CreateText("");
                Assert.Equal(0, empty.Width);

                GL.PushAttrib(AttribMask.ColorBufferBit);
                GL.ClearColor(Color.Black);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                GL.PopAttrib();
                XenoText.DrawText(cache, 10, 10, Color.Red);
                // The empty cache is drawn at the same place to show it adds nothing to the count
                // below.
                XenoText.DrawText(empty, 10, 10, Color.Red);
                Ide.Capture();
                // The loops cover the text's box at (10, 10). More black than red means only the
                // glyphs are coloured, not their background.
                int red = 0, black = 0, edge = 0;
                for (int x = 10; x < 10 + cache.Width; x++)
                    for (int y = 10; y < 10 + cache.Height; y++)
                    {
                        Color c = Ide.Pixel(x, y);
                        if (c.R > 100 && c.G < 40) red++;
                        if (c.R == 0 && c.G == 0 && c.B == 0) black++;
                        // The glyphs' smoothed edges blend by their alpha.
                        if (c.R > 20 && c.R < 200) edge++;
                    }
                Assert.True(red > 15, "red pixels: " + red);
                Assert.True(black > red, "black pixels: " + black);
                Assert.True(edge > 10, "edge pixels: " + edge);
                // Two pixels past the box's right edge, the screen must still be black.
                Assert.Equal(Color.Black.ToArgb(), Ide.Pixel(12 + cache.Width, 15).ToArgb());
            });
        }

        [Fact]
        public void ButtonHoversAndPushes()
        {
            // The input is created outside fx.Run, and each step pumps window events before
            // PerformUpdate reads them.
            XInput input = new XInput(null);
            fx.Run(() =>
            {
                XenoNode node = XenoFactory.Xui.Button("TestButton", null, "OK", new Vector2(300, 300), new Vector2(80, 30));
                XuiButton button = (XuiButton)node.Widget;
                // The button spans x 300..380 and y 300..330, so (320, 310) is inside it.
                input.MoveTo(Ide.OnScreen(320, 310));
                Ide.Pump();
                node.PerformUpdate();
                Assert.True(button.Over);
                Assert.False(button.Pushed);

                input.LeftButton(true);
                Ide.Pump();
                node.PerformUpdate();
                Assert.True(button.Pushed);
                // The button is released with no update, so the move that follows is seen with the
                // button up.
                input.LeftButton(false);

                // x 390 is past the right edge at 380: the button is neither over nor pushed.
                input.MoveTo(Ide.OnScreen(390, 310));
                Ide.Pump();
                node.PerformUpdate();
                Assert.False(button.Over);
                Assert.False(button.Pushed);
            });
        }

        [Fact]
        public void TextFieldTakesFocusTypingBackspaceAndBlinks()
        {
            XInput input = new XInput(null);
            fx.Run(() =>
            {
                XenoNode node = XenoFactory.Node.PrepNode("TestField", null);
                node.LocalPosition = new Vector3(300, 400, 0);
                XuiTextField field = new XuiTextField(new Vector2(120, 20), "name");
                node.AddModule = field;
                // The field spans x 300..420 and y 400..420. The click at (350, 410) makes it the
                // static Active field.
                input.MoveTo(Ide.OnScreen(350, 410));
                input.LeftButton(true);
                Ide.Pump();
                node.PerformUpdate();
                input.LeftButton(false);
                Ide.Pump();
                Assert.Same(field, XuiTextField.Active);

                // A field beside it, not clicked, takes none of the keys.
                XenoNode otherNode = XenoFactory.Node.PrepNode("OtherField", null);
                XuiTextField other = new XuiTextField(new Vector2(120, 20), "other");
                otherNode.AddModule = other;
                // Each key is pressed, then released, with both fields updated after each change,
                // so a field that is not Active cannot pick the key up.
                Action<int> type = key =>
                {
                    input.Key(key, true);
                    node.PerformUpdate();
                    otherNode.PerformUpdate();
                    input.Key(key, false);
                    node.PerformUpdate();
                    otherNode.PerformUpdate();
                };
                // Keys give their characters; shift alone gives none.
                foreach (int key in new[] { XInput.KeyA, XInput.KeyShift, XInput.KeySpace, XInput.Key1 })
                    type(key);
                Assert.Equal("A 1", field.Text);
                Assert.Equal("", other.Text);

                // The cursor stands after the text, shown and hidden in turn every TickRate ms.
                Func<bool> cursor = () =>
                {
                    GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                    node.PerformRender();
                    Ide.Capture();
                    // The text starts 10 pixels right of the node, at x 310. The cursor is looked
                    // for in the three columns around its end.
                    int x = 310 + field.Cache.Width;
                    // Below the glyphs, which are drawn over it.
                    return Enumerable.Range(x - 1, 3).Any(c => Ide.Pixel(c, 417).R < 60);
                };
                bool first = cursor();
                // Sleeping past TickRate and updating once moves the blink on by one phase, so the
                // cursor's visibility must have changed.
                System.Threading.Thread.Sleep(field.TickRate + 30);
                node.PerformUpdate();
                Assert.NotEqual(first, cursor());

                // Backspace removes the last character, "1".
                type(XInput.KeyBackSpace);
                Assert.Equal("A ", field.Text);
            });
        }

        [Fact]
        public void BloomSpreadsTheBrightParts()
        {
            Drawing(() =>
            {
                XenoGraph graph = new XenoGraph("BloomGraph");
                Quad(graph, "BloomQuad", -10, 0, -10, 10, 5);
                // The edit scene's second filter is the bloom. Its graph is swapped for the test
                // graph and restored in finally.
                FilterBloom bloom = (FilterBloom)Ide.EditScene.Filters[1];
                XenoGraph own = bloom.ActualGraph;
                bloom.ActualGraph = graph;
                try
                {
                    // The quad spans x -10..0 at depth 5, so its right edge falls on the middle
                    // column and the left half is bright.
                    XenoTexture2D result = bloom.Render(null);
                    Assert.Same(bloom.Output, result);
                    int mid = result.Width / 2, row = result.Height / 2, far = result.Width - 20;
                    // The quad's edge runs down the middle: its light spreads past it.
                    int nearGain = Texel(result, mid + 3, row).R - Texel(bloom.FrameBuffer, mid + 3, row).R;
                    int farGain = Texel(result, far, row).R - Texel(bloom.FrameBuffer, far, row).R;
                    Assert.True(nearGain > farGain + 40, nearGain + " against " + farGain);
                    // At a quarter width, inside the quad, red is already full.
                    Assert.Equal(255, Texel(result, mid / 2, row).R);

                    // Without NeedsFrame, a later filter works on the previous one's Output.
                    XenoTexture2D previous = Ide.EditScene.Filters[0].Output;
                    bloom.Render(previous);
                    Assert.Same(previous, bloom.FrameBuffer);
                }
                finally { bloom.ActualGraph = own; }
            });
        }

        [Fact]
        public void DepthOfFieldBlursTheFarAndKeepsTheNear()
        {
            Drawing(() =>
            {
                XenoGraph graph = new XenoGraph("DofGraph");
                XenoNode near = Quad(graph, "DofNear", -2, -0.5f, -2, 2, 1.5f);
                Quad(graph, "DofFar", 0, 20, -20, 20, 60);
                XenoMaterial nearMat = near.MeshRenderer.Material;
                // The edit scene's first filter is depth of field, run on a near quad at depth 1.5
                // and a far one at depth 60.
                FilterDOF dof = (FilterDOF)Ide.EditScene.Filters[0];
                XenoGraph own = dof.ActualGraph;
                dof.ActualGraph = graph;
                try
                {
                    // NeedsFrame: the graph is drawn even where a previous Output is offered.
                    XenoTexture2D result = dof.Render(Ide.EditScene.Filters[1].Output);
                    Assert.NotSame(Ide.EditScene.Filters[1].Output, dof.FrameBuffer);
                    // The near quad's material must be the same object after rendering as before.
                    Assert.Same(nearMat, near.MeshRenderer.Material);

                    // Distance as grey: the near quad black, the far one nearly white.
                    int zrow = dof.ZFrame.Height / 2;
                    // A quarter across the image hits the near quad, and six tenths across hits
                    // the far one.
                    Assert.InRange(Texel(dof.ZFrame, dof.ZFrame.Width / 4, zrow).R, 0, 8);
                    Assert.InRange(Texel(dof.ZFrame, dof.ZFrame.Width * 6 / 10, zrow).R, 220, 250);

                    // Across the near quad's right edge nothing changes; across the far one's, much.
                    int row = result.Height / 2;
                    Func<int, int, Color> sharp = EditorTests.Texels(dof.FrameBuffer), blurred = EditorTests.Texels(result);
                    // The largest red difference between the sharp and blurred frames over columns
                    // from..to-1 of the middle row.
                    Func<int, int, int> change = (from, to) =>
                        Enumerable.Range(from, to - from).Max(x => Math.Abs(sharp(x, row).R - blurred(x, row).R));
                    // Columns 200..258 hold the near quad's right edge, and blurring must change
                    // it by at most 6.
                    Assert.InRange(change(200, 259), 0, 6);
                    Assert.InRange(change(700, 800), 60, 255);
                }
                finally { dof.ActualGraph = own; }
            });
        }

        [Fact]
        public void RaycastAnswersFromTheSceneColliders()
        {
            // The manager is reached through its static Instance and used directly, outside
            // fx.Run.
            XenoPhysicsManager physics = XenoPhysicsManager.Instance;
            // A ray cast down from five units above the floor at (15, 15) hits it at y = 0, with
            // an upward normal.
            CastHit floor = physics.Raycast(new Vector3(15, 5, 15), new Vector3(0, -1, 0), 10);
            Assert.True(floor.Hit);
            Assert.Equal(new Vector3(15, 0, 15), floor.Point);
            Assert.Equal(Vector3.UnitY, floor.Normal);

            // At x = 25 nothing is below. At (15, 15), a length of 4 stops one unit short of the
            // floor five units down.
            Assert.False(physics.Raycast(new Vector3(25, 5, 0), new Vector3(0, -1, 0), 10).Hit);
            Assert.False(physics.Raycast(new Vector3(15, 5, 15), new Vector3(0, -1, 0), 4).Hit);

            // The fighter's box, 0.1 on an edge, where the fighter is drawn.
            Vector3 fighter = Vector3.TransformPosition(Vector3.Zero, fx.Ide.TestModel.WorldMatrix);
            CastHit box = physics.Raycast(fighter + new Vector3(0, 5, 0), new Vector3(0, -1, 0), 10);
            Assert.True(box.Hit);
            // A box 0.1 on an edge has faces 0.05 from its centre: the top is at fighter.Y + 0.05
            // and the +X side at fighter.X + 0.05. Both are checked to four decimal places.
            Assert.Equal(fighter.Y + 0.05f, box.Point.Y, 4);
            CastHit side = physics.Raycast(fighter + new Vector3(5, 0, 0), new Vector3(-1, 0, 0), 10);
            Assert.Equal(fighter.X + 0.05f, side.Point.X, 4);
            Assert.Equal(1, Vector3.Dot(side.Normal, Vector3.UnitX), 4);
        }
    }
}
