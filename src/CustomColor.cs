/// <summary>
/// A colour kept as four plain floats so it can be saved.
/// </summary>
[System.Serializable]
public class CustomColor
{
	public float r;
	public float g;
	public float b;
	public float a;

	public CustomColor(float r, float g, float b, float a)
	{
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}
}
