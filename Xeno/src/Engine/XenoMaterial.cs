/*
 * A shader material: textures, colours and an effect, registered by name in the static MatMap.
 * Bind puts the diffuse map on unit 0 and activates the effect. When AutoEffectParameters is on,
 * it also uploads the current light, the material colours and the view direction. Unbind reverses
 * these steps, so drawing goes Bind, draw, Unbind, as XenoText.DrawText does.
 */
using System.Collections.Generic;
using OpenTK;

namespace Xeno.Core
{
    public class XenoMaterial
    {
        public string Name { get; set; }
        public XenoTexture DiffuseMap { get; set; }
        public XenoTexture NormalMap { get; set; }
        public XenoTexture HeightMap { get; set; }
        public XenoTexture GlowMap { get; set; }

        public Vector4 DiffuseColor { get; set; }
        public Vector4 SpecularColor { get; set; }
        public float SpecularPower { get; set; }

        public XenoEffect Effect { get; set; }
        public bool AutoEffectParameters { get; set; }

        /// <summary>
        /// Dictionary.Add rejects a name already present, so each material name can be constructed
        /// only once.
        /// </summary>
        public static Dictionary<string, XenoMaterial> MatMap = new Dictionary<string, XenoMaterial>();

        /// <summary>
        /// X2D: a material for passes over a screen quad; Bind leaves out the light and view
        /// parameters.
        /// </summary>
        public enum MaterialFlags
        {
            None = 0,
            X2D = 1
        }

        public XenoMaterial(string name)
        {
            Name = name;
            XenoMaterial.MatMap.Add(name, this);
            ResetMaterial();
        }

        public XenoMaterial(string name, MaterialFlags flags)
            : this(name)
        {
            // ResetMaterial has already set AutoEffectParameters to true. X2D turns it off, and
            // None keeps it on.
            AutoEffectParameters = (flags & MaterialFlags.X2D) == 0;
        }

        public void ResetMaterial()
        {
            NormalMap = null;
            GlowMap = null;
            DiffuseMap = HeightMap = null;

            // Each material gets its own effect built from the directional-light shader files.
            // XenoText replaces it with a text effect.
            Effect = new XenoEffect("Content/Shader/XenoMaterial_DirLight.vertex",
                                    "Content/Shader/XenoMaterial_DirLight.fragment");

            AutoEffectParameters = true;
            
            DiffuseColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            SpecularColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            SpecularPower = 0.0f;
        }

        public void Bind()
        {
            // Unit 0 matches the MaterialDiffuseMap sampler value that is set below.
            if (DiffuseMap != null)
                DiffuseMap.Bind(0);

            XenoDebug.AssertNotNull(Effect, "XenoMaterial.Bind");
            Effect.Use();

            if(AutoEffectParameters)
            {
                //Set Effect Paramters, if they have been used
                if (XenoCore.CurrentLight != null)
                {
                    Effect.SetVec3("LightDirection", XenoCore.CurrentLight.Light.Direction);
                    // The position sent is the light node's LocalPosition, not its WorldPosition.
                    Effect.SetVec3("LightPosition", XenoCore.CurrentLight.LocalPosition);
                    Effect.SetColor("LightDiffuseColor", XenoCore.CurrentLight.Light.DiffuseColor);
                    Effect.SetColor("LightAmbientColor", XenoCore.CurrentLight.Light.AmbientColor);
                }

                Effect.SetVec4("MaterialDiffuseColor", DiffuseColor);
                Effect.SetVec4("MaterialSpecularColor", SpecularColor);
                Effect.SetFloat("MaterialSpecularPower", SpecularPower);
                Effect.SetVec3("ViewDirection", XenoCore.CurrentView.Direction);
                Effect.SetInt("MaterialDiffuseMap", 0);
            }
        }

        public void Unbind()
        {
            XenoDebug.AssertNotNull(Effect, "XenoMaterial.Unbind");
            // The effect is finished before the texture is released, the reverse of Bind's order.
            Effect.Fin();

            if (DiffuseMap != null)
                DiffuseMap.Unbind(0);
        }
    }
}
