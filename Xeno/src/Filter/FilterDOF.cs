/*
 * Renders the graph through a depth shader into a display-sized image with its own depth buffer,
 * then blurs the captured frame into Output with that depth image as the blur's second input.
 */
using Xeno.Core;

namespace Xeno.Filter
{
	public class FilterDOF : XenoFilter
	{
		public XenoTexture2D ZFrame;
		public XenoTextureDepth ZBuf;

		public FilterDOF(int res)
			: base(res)
		{
			NeedsFrame = true;
			FrameMat = new XenoMaterial("DOFMat");
			FrameMat.Effect = new XenoEffect("Content/Shader/XenoMaterial_Depth.vertex", "Content/Shader/XenoMaterial_Depth.fragment");
			ZFrame = new XenoTexture2D((int)XenoCore.DisplayWidth, (int)XenoCore.DisplayHeight);
			ZBuf = new XenoTextureDepth((int)XenoCore.DisplayWidth, (int)XenoCore.DisplayHeight);
		}

        public override XenoTexture2D DoRender()
        {
			// Get the z-scene.
			GraphToBuffer(ZFrame, ZBuf, ActualGraph, FrameMat);

			// ZFrame takes the place where the bloom filter passes WhiteMap.
			BlurBuffer(FrameBuffer, ZFrame, Output);

			return Output;
        }
    }
}
