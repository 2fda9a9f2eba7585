// Stand-in for UnityEngine.LayerMask: bit mask with int conversions; names from EngineHost.SetLayers.
namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		public int value { get => m_Mask; set => m_Mask = value; }
		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

		public static int NameToLayer(string layerName) => EngineHost.LayerOf(layerName);
	}
}
