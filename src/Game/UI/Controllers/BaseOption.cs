using System;

namespace Game.UI.Controllers
{
	/// <summary>
	/// Marks an OptionsManager property as an option of the options screen: the tag is the screen's
	/// tab, the name its label; the kind chooses the control.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public abstract class BaseOption : Attribute
	{
		private readonly string tag;
		public readonly string name;

		protected BaseOption(string tag, string name)
		{
			this.tag = tag;
			this.name = name;
		}

		public string GetTag()
		{
			return tag;
		}
	}

	public class VolumeOption : BaseOption
	{
		public VolumeOption(string tag, string name) : base(tag, name) { }
	}

	public class BoolOption : BaseOption
	{
		public BoolOption(string tag, string name) : base(tag, name) { }
	}

	public class FullscreenOption : BaseOption
	{
		public FullscreenOption(string tag, string name) : base(tag, name) { }
	}

	public class DisplayOption : BaseOption
	{
		public DisplayOption(string tag, string name) : base(tag, name) { }
	}

	public class ResolutionOption : BaseOption
	{
		public ResolutionOption(string tag, string name) : base(tag, name) { }
	}
}
