namespace PelraNex
{
	/// <summary>
	/// 缩略图模式：等比例、裁剪、拉伸到给定宽高
	/// </summary>
	public enum ThumbnailStyle
	{
		Proportion,
		Exscind,
		Stretch
	}
}
