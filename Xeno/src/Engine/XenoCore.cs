using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Xeno.Core
{
	/// <summary>
	/// Shared engine state is held in static properties, so every instance sees the same values.
	/// </summary>
	public class XenoCore
	{
		/// <summary>
		/// Current scene
		/// </summary>
		public static XenoGraph CurrentScene{get; set;}
		
		/// <summary>
		/// Current application
		/// </summary>
		public static XenoApp CurrentApp{get; set;}
		
		/// <summary>
		/// Current view
		/// </summary>
		public static XenoNode CurrentView{get; set;}
		
		/// <summary>
		/// Current light
		/// </summary>
		public static XenoNode CurrentLight{get; set;}
		
		/// <summary>
		/// All available lights
		/// </summary>
		public static List<XenoNode> LightList{get; set;}

		/// <summary>
		/// Display width
		/// </summary>
		public static float DisplayWidth{get; set;}

		/// <summary>
		/// Display height
		/// </summary>
		public static float DisplayHeight{get; set;}

		
		public XenoCore()
		{
		}
	}
}
