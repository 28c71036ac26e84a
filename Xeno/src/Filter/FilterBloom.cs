using Xeno.Core;

namespace Xeno.Filter
{
    public class FilterBloom : XenoFilter
    {
        public XenoMaterial ColorExtract { get; set; }
        public XenoTexture2D DownSample { get; set; }
        public XenoMaterial BloomMaterial { get; set; }
        public XenoTexture2D WorkMap { get; set; }

        public FilterBloom(int res)
            : base(res)
        {
            // Used to extract only the 'bright' colors from a frame.
            ColorExtract = new XenoMaterial("ColorExtract", XenoMaterial.MaterialFlags.X2D);
			ColorExtract.Effect = new XenoEffect("", "Content/Shader/XenoMaterial_Extract.fragment");
            
            // Used to blur and sample down the graph to a more resonable size.
            DownSample = new XenoTexture2D((int)XenoCore.DisplayWidth / 2, (int)XenoCore.DisplayHeight / 2);

            // Used to blur and expand the graph.
            WorkMap = new XenoTexture2D((int)XenoCore.DisplayWidth, (int)XenoCore.DisplayHeight);

            // Used to merge the colored and blurred graphs.
            BloomMaterial = new XenoMaterial("Bloom");
			BloomMaterial.Effect = new XenoEffect("", "Content/Shader/XenoMaterial_Bloom.fragment");
        }

        public override XenoTexture2D DoRender()
        {
            // Grab the bright colors.
            ColorExtract.Bind();
            // Only colours above this 0.35 level survive the extract pass.
            ColorExtract.Effect.SetFloat("MinLevel", 0.35f);
            ColorExtract.Unbind();

			// Extracting into a half-size texture downsamples as well, for example 1280x720
			// becomes 640x360.
			BufferToBuffer(FrameBuffer, DownSample, ColorExtract);

            // Blur the bright buffer.
			BlurBuffer(DownSample, WhiteMap, WorkMap);

            // Combine last frame with the blurred bright colors.
			BloomMaterial.NormalMap = WorkMap;
			BufferToBuffer(FrameBuffer, Output, BloomMaterial);

            return Output;
        }
    }
}
