/// <summary>The background camera; IsUpEffect is on while a close-up covers the background.</summary>
public class BgCamera : BaseCamera
{
	public bool IsUpEffect { get; set; }
}
