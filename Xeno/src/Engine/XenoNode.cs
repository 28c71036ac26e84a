/*
 * A scene-graph node: a named transform with child nodes and attached modules. Every constructed
 * node registers its name in the static NodeMap, which rejects a second node with the same name.
 * WorldPosition adds up the positions of all ancestors. WorldMatrix uses only this node's rotation
 * and position, and inverts them when the node's camera asks for it. PerformUpdate and
 * PerformRender walk the tree depth first, running a node's modules before its children.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using Xeno.Maths;
using Xeno.Module;

namespace Xeno.Core
{
    public class XenoNode
    {
        /// <summary>
        /// Keyed by node name; Dictionary.Add throws when a second node takes a name already
        /// present.
        /// </summary>
        public static Dictionary<string, XenoNode> NodeMap = new Dictionary<string,XenoNode>();

        public string Name { get; set; }

        public Vector3 LocalPosition { get; set; }
        public Vector3 WorldPosition
        {
            get
            {
                // The sum recurses up the parents. A parent at (1,0,0) and a child at local
                // (0,2,0) give (1,2,0).
                Vector3 parentPosition = Vector3.Zero;
                if(Parent != null){ parentPosition = Parent.WorldPosition; }
                return parentPosition + LocalPosition;
            }  
        }

        public Matrix4 LocalRotation { get; set; }
        public Vector3 Direction 
        {
            get
            {
                // TransformVector ignores translation, so this is local +Z turned by the rotation.
                // On a camera node the matrix is the inverted one.
                return Vector3.TransformVector(new Vector3(0.0f, 0.0f, 1.0f), WorldMatrix);
            }
            // The inverse of a view looking down -value turns local +Z to value, as the getter reads.
            set { LocalRotation = Matrix4.Invert(Matrix4.LookAt(Vector3.Zero, -value, Vector3.UnitY)); }
        }

        public Matrix4 WorldMatrix
        {
            get
            {
                if (Camera != null && Camera.InvertWorld == true)
                {
                    // OpenTK multiplies row vectors, so the rotation applies before the
                    // translation. Inverting the product gives the view transform.
                    Matrix4 mat4 = LocalRotation * Matrix4.CreateTranslation(LocalPosition);
                    mat4.Invert();
                    return mat4;
                }
                    
                return LocalRotation * Matrix4.CreateTranslation(LocalPosition);
            }
        }

        public List<XenoNode> Nodes { get; set; }
        public XenoNode Parent { get; set; }
        public List<XenoModule> Modules { get; set; }

        public XenoModule AddModule
        {
            set
            {
                // The checks are independent, and a second module of a type replaces its slot.
                // Both modules still stay in Modules and are updated and rendered.
                if (value is XenoMesh)
                    Mesh = (value as XenoMesh);
                if (value is XenoMod_Camera)
                    Camera = (value as XenoMod_Camera);
                if (value is XenoMeshRenderer)
                    MeshRenderer = (value as XenoMeshRenderer);
                if (value is XenoMod_Light)
                    Light = (value as XenoMod_Light);
                if (value is XuiWidget)
                    Widget = (value as XuiWidget);

                value.Attached = this;
                this.Modules.Add(value);
            }
        }

        public XenoMod_Camera Camera { get; private set; }
        public XenoMesh Mesh { get; private set; }
        public XenoMeshRenderer MeshRenderer { get; private set; }
        public XenoMod_Light Light { get; private set; }
        public XuiWidget Widget { get; private set; }

        public void Rotate(float pitch, float yaw, float roll)
        {
            Matrix4 yawRotation = Matrix4.CreateRotationY(XenoMath.Deg2Rad(yaw));
            Matrix4 pitchRotation = Matrix4.CreateRotationX(XenoMath.Deg2Rad(pitch));
            // This replaces LocalRotation rather than adding to it, and the angles are degrees.
            this.LocalRotation = pitchRotation * yawRotation * Matrix4.CreateRotationZ(XenoMath.Deg2Rad(roll));
        }

        /// <summary>
        /// Matching needs the exact type, so subclasses do not match. The break adds each node at
        /// most once, in preorder, and a null addTo starts a new list.
        /// </summary>
        public List<XenoNode> AllWithType(Type type, List<XenoNode> addTo)
        {
            if (addTo == null)
                addTo = new List<XenoNode>();

            foreach (var subModule in Modules)
            {
                if (subModule.GetType() == type)
                {
                    addTo.Add(this);
                    break;
                }
            }

            foreach (var node in Nodes)
                node.AllWithType(type, addTo);

            return addTo;
        }

        public XenoModule Add(XenoModule module)
        {
            AddModule = module;
            return module;
        }

        public XenoNode(string name)
        {
            // ResetNode runs first because it creates Nodes and Modules and clears Parent; running
            // it later would undo the fields set below.
            ResetNode();
            this.Name = name;
            XenoNode.NodeMap.Add(name, this);
        }

        /// <summary>
        /// parent must be non-null; PrepNode routes the null case to the other constructor.
        /// </summary>
        public XenoNode(string name, XenoNode parent)
        {
            ResetNode();
            this.Name = name;
            parent.Nodes.Add(this);
            this.Parent = parent;
            XenoNode.NodeMap.Add(name, this);
        }

        public XenoNode ResetNode()
        {
            this.Name = "XenoNode";
            this.LocalPosition = Vector3.Zero;
            this.LocalRotation = Matrix4.Identity;
            this.Nodes = new List<XenoNode>();
            this.Parent = null;
            this.Modules = new List<XenoModule>();

            return this;
        }

        public void PerformUpdate()
        {
            // The lists are walked with foreach, so adding modules or children to the same node
            // during the walk throws InvalidOperationException.
            foreach (var subModule in Modules)
            {
                subModule.PerformUpdate();
            }

            foreach (var node in Nodes)
                node.PerformUpdate();
        }

        public void PerformRender()
        {
            foreach (var subModule in Modules)
            {
                subModule.PerformRender();
            }

            foreach (var node in Nodes)
                node.PerformRender();
        }
    }
}
