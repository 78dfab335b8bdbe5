namespace Privaro.Test.Ft.VisualStudio.Map
{
	/// <summary>What an item of the new-map and merge-map lists stands for: a script or a map.</summary>
	internal enum CopyTestObjectsAssetType
	{
		SCRIPT,
		MAP
	}
}
