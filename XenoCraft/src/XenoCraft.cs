/*
 * Builds a small 3D editor on the Xeno engine and runs it. DoInit creates a separate EditScene
 * graph holding a textured floor, imported models, a directional light and depth-of-field and
 * bloom filters. It also lays out UI groups on the desktop scene: a game view that renders
 * EditScene, a scene selector, and a property grid. Clicking the selector sends the chosen node to
 * the property grid through ChangeProperty. Each DoUpdate moves and turns the camera from keyboard
 * and mouse input and moves the light around a circle. Main creates the single XenoIDE instance
 * and starts it.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using Xeno.Maths;
using Xeno.Core.XenoText;
using Xeno.Core;
using Xeno.Module;
using Xeno.Physics;

namespace XenoCraft
{
    public class XenoIDE : XenoApp
    {
        public XenoNode XenoDesktop;
        public XenoNode ToolGroup;
        public XenoNode QuitBut;
        public XenoNode SceneView;
        public XenoTextCache XenoLogo;
        public XenoNode View;
        public XenoNode Cube,
                        Room,
                        Light,
                        Light2,
			            TestModel,
                        SceneGroup,
                        SceneSelector,
                        ProjectGroup,
                        PropGroup,
                        PropGrid,
			            Floor;
        public XenoGraph EditScene;
        public XenoNode GameGroup;
        public XenoMaterial DepthMat;
        public XenoMaterial DepthEffect;
        public float CubeYaw=0;
        public float LightAng=0;
        public float LightAng2=130;
        public float CamPitch=0;
        public float CamYaw=0;
		public List<XenoNode> Spiders=new List<XenoNode> ();

        public XenoIDE()
                : base(1480, 900, "Xeno3D Community Technology Preview 1 (c)Northwind Studio 2009/10")
        {
        }

        //Called when the SceneSelector is clicked to change the PropertyGrid
        public void ChangeProperty(XuiWidget w, int data, object obj, int x, int y)
        {
            XenoNode Node = obj as XenoNode; //The clicked/selected node
            PropGrid.Widget.UserNode = Node; //Set properties of this grid to use the node
        }
        
        public override void DoInit()
        {
            EditScene = new XenoGraph("EditScene");
            XenoDesktop = XenoFactory.Xui.Desktop("XenoOS", XenoCore.CurrentScene.RootNode);

            Cube = XenoFactory.Node.Mesh("Cube1", null);
            Room = XenoFactory.Node.Mesh("Room", EditScene.RootNode);
            XenoFactory.Mesh.Pyramid(Cube, 5.0f);
            XenoFactory.Mesh.Pyramid(Room, 0.3f);
            
            GameGroup = XenoFactory.Xui.Group("GameGroup", XenoCore.CurrentScene.RootNode, "Game View", new Vector2(5, 5), new Vector2(800, 805));
            SceneView= XenoFactory.Xui.GraphView("SceneView", GameGroup, new Vector2(10, 20), new Vector2(792, 732), EditScene);
            GameGroup.Widget.CullNodes = false;

            SceneGroup = XenoFactory.Xui.Group("SceneGroup", XenoCore.CurrentScene.RootNode, "Scene Graph", new Vector2(820, 5), new Vector2(320, 400));
            SceneSelector = XenoFactory.Xui.GraphSelector("SceneSelector", SceneGroup, new Vector2(5, 20), new Vector2(310, 370), EditScene);

            ProjectGroup = XenoFactory.Xui.Group("ProjectGroup", XenoCore.CurrentScene.RootNode, "Project Graph", new Vector2(820, 410), new Vector2(320, 400));
            ToolGroup = XenoFactory.Xui.Group("ToolGroup", XenoCore.CurrentScene.RootNode, "Tools", new Vector2(5, 815), new Vector2(1140, 80));
            PropGroup = XenoFactory.Xui.Group("PropGroup", XenoCore.CurrentScene.RootNode, "Properties", new Vector2(1150, 5), new Vector2(320, 805));
            
            // The grid is sized from PropGroup's own size, inset by 10 in width and 30 in height,
            // so resizing the group here also resizes the grid.
            PropGrid = XenoFactory.Xui.PropGrid("PropGrid", PropGroup, new Vector2(5, 25), new Vector2(PropGroup.Widget.Size.X-10, PropGroup.Widget.Size.Y-30));
            SceneSelector.Widget.Action = new XuiEvent(ChangeProperty);

            Floor = XenoFactory.Node.Mesh("Floor", EditScene.RootNode);
            XenoMesh Fm = Floor.Mesh;
            // The floor is one quad on the y = 0 plane spanning -Region to Region, a 40 by 40
            // square. Its normals point up. Its texture coordinates run from 0 to Detail, so with
            // repeating sampling the brick maps tile 25 times per side.
            float Region = 20.0f;
            float Detail = 25;
            XenoVertex v0 = new XenoVertex(new Vector3(-Region, 0, -Region), new Vector3(0.0f, 1.0f, 0), new Vector3(0.0f, 0.0f, 0));
            XenoVertex v1 = new XenoVertex(new Vector3(Region, 0, -Region), new Vector3(0.0f, 1.0f, 0), new Vector3(1.0f * Detail, 0.0f * Detail, 0));
            XenoVertex v2 = new XenoVertex(new Vector3(Region, 0, Region), new Vector3(0.0f, 1.0f, 0), new Vector3(1.0f * Detail, 1.0f * Detail, 0));
            XenoVertex v3 = new XenoVertex(new Vector3(-Region, 0, Region), new Vector3(0.0f, 1.0f, 0), new Vector3(0.0f, 1.0f * Detail, 0));

            Fm.AddVertex = v0;
            Fm.AddVertex = v1;
            Fm.AddVertex = v2;
            Fm.AddVertex = v3;
            // Both triangles share the v0–v2 diagonal. Their indices refer to the order in which
            // the four vertices were added above.
            Fm.AddTriangle = new XenoTriangle(0, 1, 2);
            Fm.AddTriangle = new XenoTriangle(2, 3, 0);

            XenoMaterial Mat = new XenoMaterial("FloorMat");
            Mat.DiffuseMap = new XenoTexture2D("Content/Material/Brick_Diffuse.jpg");
            Mat.NormalMap = new XenoTexture2D("Content/Material/Brick_Normal.jpg");
            Floor.MeshRenderer.Material = Mat;
            // The physics mesh is created before FlipNormals is set, so it is built from the mesh
            // in its state at this point.
            XenoFactory.Physics.Mesh(Floor);
            Fm.FlipNormals = true;

            //BEGIN TEST SUITE
            int SpiderCount = 10;
            // A fixed seed gives the same spider angles and positions on every run. Next's upper
            // bound is exclusive, so yaw lies in 0–359 and x and z lie in -10–9.
            Random rnd = new Random(3534);
            SpiderCount = 5;
            for (int i = 0; i < SpiderCount; i++)
            {
                XenoNode NewSpider=XenoImport.ImportObj("Content/Model/spider.obj", "Spider_" + i, EditScene.RootNode, new Vector3(0.1f,0.1f,0.1f));
				Spiders.Add (NewSpider);
                NewSpider.Rotate(0, rnd.Next(0, 360), 0);
                NewSpider.LocalPosition = new Vector3(rnd.Next(-10, 10), 0, rnd.Next(-10, 10));
                XenoFactory.Physics.Mesh(NewSpider);

                // An imported model can hold several mesh nodes. Every node that has a
                // XenoMeshRenderer gets the floor material, not just the root.
                List<XenoNode> NodesFrom = NewSpider.AllWithType(typeof(XenoMeshRenderer), null);
                foreach (XenoNode Node in NodesFrom)
                {
                    Node.MeshRenderer.Material = Mat; 
                }
            }
			
            TestModel = XenoImport.ImportObj("Content/Model/sfighter.obj", "TestModel", EditScene.RootNode, new Vector3(0.1f,0.1f,0.1f));
			// The fighter model goes into the same Spiders list as the imported spiders.
			Spiders.Add (TestModel);
            TestModel.LocalPosition = new Vector3(8, 8, 0);
            TestModel.Rotate(0, 90, 0);
            List<XenoNode> TestModelNodes = TestModel.AllWithType(typeof(XenoMeshRenderer), null);
            foreach (XenoNode Node in TestModelNodes)
            {
                Node.MeshRenderer.Material = Mat; 
            }
            // This casts a ray 20 units straight down from (20, 10, 0). The result is not stored.
            XenoPhysicsManager.Instance.Raycast(new Vector3(20, 10, 0), new Vector3(0, -1, 0), 20f);

            XenoFactory.Physics.Cube(TestModel, 0.1f);

            // The engine's current view serves as the camera. Its position here is the starting
            // point for the W/S movement in DoUpdate.
            View = XenoCore.CurrentView;
            View.LocalPosition = new Vector3(0, 2, 15);

            Light2 = XenoFactory.Light.Directional("DirLight2", EditScene.RootNode);
            Light2.Light.DiffuseColor = System.Drawing.Color.White;
            Light2.Light.Range = 15;
            // Both filters are attached to EditScene, not the desktop scene, so they affect only
            // the game view's rendering.
            XenoFactory.Filter.DepthOfField(EditScene,1024);
            XenoFactory.Filter.Bloom(EditScene, 1024);
            // The base init runs only after the whole scene and UI have been built.
            base.DoInit();
        }

        public override void DoUpdate()
        {
            if (XenoInput.IsKeyDown(OpenTK.Input.Key.W))
            {
                // The inverse world matrix maps view space to world space. TransformVector turns
                // the view-space step (0, 0, -0.2) into a world-space direction and ignores
                // translation. W steps toward -z in view space and S steps toward +z.
                Vector3 Forward=Vector3.TransformVector(new Vector3(0, 0, -0.2f), Matrix4.Invert(View.WorldMatrix));
                View.LocalPosition += Forward;
            }
            if (XenoInput.IsKeyDown(OpenTK.Input.Key.S))
            {
                Vector3 Forward=Vector3.TransformVector(new Vector3(0, 0, 0.2f), Matrix4.Invert(View.WorldMatrix));
                View.LocalPosition += Forward;
            }

            CubeYaw += 1;

            // The range is set to 25 every frame, replacing the 15 given in DoInit.
            Light2.Light.Range = 25;
            LightAng += 0.1f;
            LightAng2 -= 8;
            // LightAng2 drops by 8 each update, which moves the light around a circle of radius 5
            // about the y-axis at height 20.
            Light2.LocalPosition = new Vector3(XenoMath.Cos(LightAng2) * 5f, 20, XenoMath.Sin(LightAng2) * 5f);

            // Mouse movement is added to running pitch and yaw totals. The totals, not the
            // per-frame deltas, are passed to Rotate each frame.
            CamPitch -= XenoInput.MouseYI();
            CamYaw -= XenoInput.MouseXI();
            View.Rotate(CamPitch,CamYaw,0);
            base.DoUpdate();
        }

        /// <summary>
        /// Only forwards to the base class and adds no behaviour of its own.
        /// </summary>
        public override void DoPreRender()
        {
            base.DoPreRender();
        }

        public override void DoPostRender()
        {
            base.DoPostRender();
        }
    }

    public class Program
    {
        /// <summary>
        /// Holds the running instance as a static reference so it can be reached outside Main.
        /// </summary>
        public static XenoIDE Ide = null;

        static void Main(string[] args)
        {
            Ide = new XenoIDE();
            // Run blocks until the app closes, with 30 passed as its argument.
            Ide.Run(30);
        }

    }
}
