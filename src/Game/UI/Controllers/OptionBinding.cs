using System;
using System.Reflection;

namespace Game.UI.Controllers
{
	/// <summary>
	/// An option of the options screen: the property that holds it, its attribute and the class
	/// that declares it.
	/// </summary>
	public class OptionBinding
	{
		public readonly PropertyInfo property;
		public readonly BaseOption option;
		public readonly Type owner;

		public OptionBinding(PropertyInfo property, BaseOption option, Type owner)
		{
			this.property = property;
			this.option = option;
			this.owner = owner;
		}
	}
}
