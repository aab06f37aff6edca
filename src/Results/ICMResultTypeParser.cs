using System;

namespace FendaVia.ICM.Results
{
	/// <summary>
	/// Parse the enum type result type to readable string
	/// </summary>
	public static class ICMResultTypeParser
	{
		/// <summary>
		/// turn the enum value to the result file type word
		/// </summary>
		/// <param name="type">inner type in c# code</param>
		/// <returns>result name in result file</returns>
		public static string ToString(ICMResultType type)
		{
			// Node and link kinds can share a keyword (NodeVolume and LinkVolume both give
			// "volume"), so the keyword alone does not identify the result; pair it with
			// ObjectType.
			switch (type)
			{
				case ICMResultType.NodeFloodDepth:
					return "flooddepth";
				case ICMResultType.NodeFloodVolume:
					return "floodvolume";
				case ICMResultType.NodeInflow:
					return "qnode";
				case ICMResultType.NodeLevel:
					return "depnod";
				case ICMResultType.NodeVolume:
					return "volume";
				case ICMResultType.LinkDsDepth:
					return "ds_depth";
				case ICMResultType.LinkDsFlow:
					return "ds_flow";
				case ICMResultType.LinkUsDepth:
					return "us_depth";
				case ICMResultType.LinkUsFlow:
					return "us_flow";
				case ICMResultType.LinkUsVelocity:
					return "us_vel";
				case ICMResultType.LinkDSVelocity:
					return "ds_vel";
				case ICMResultType.LinkVolume:
					return "volume";
				case ICMResultType.LinkSurchargeState:
					return "surcharge";
				case ICMResultType.LinkPumpState:
					return "pmpstate";
				case ICMResultType.LinkGatePosition:
					return "state_l";
				// Any enum value added later throws here until it is given a keyword.
				default:
					throw new NotSupportedException(string.Format(ICMResources.ResultTypeNotSupported, type.ToString()));

			}
		}

		/// <summary>
		/// Turn the enum type to object type string.
		/// </summary>
		/// <param name="type">result type enum</param>
		/// <returns>object word in file</returns>
		public static string ObjectType(ICMResultType type)
		{
			// Every result kind must map to exactly one object word; a kind missing from this
			// switch throws NotSupportedException.
			switch (type)
			{
				case ICMResultType.NodeFloodDepth:
					return "Node";
				case ICMResultType.NodeFloodVolume:
					return "Node";
				case ICMResultType.NodeInflow:
					return "Node";
				case ICMResultType.NodeLevel:
					return "Node";
				case ICMResultType.NodeVolume:
					return "Node";
				case ICMResultType.LinkDsDepth:
					return "Link";
				case ICMResultType.LinkDsFlow:
					return "Link";
				case ICMResultType.LinkUsDepth:
					return "Link";
				case ICMResultType.LinkUsFlow:
					return "Link";
				case ICMResultType.LinkDSVelocity:
					return "Link";
				case ICMResultType.LinkUsVelocity:
					return "Link";
				case ICMResultType.LinkPumpState:
					return "Link";
				case ICMResultType.LinkGatePosition:
					return "Link";
				case ICMResultType.LinkSurchargeState:
					return "Link";
				case ICMResultType.LinkVolume:
					return "Link";

				default:
					throw new NotSupportedException(string.Format(ICMResources.ResultTypeNotSupported, type.ToString()));
			}
		}

	}

}
