/// <summary>
/// Choices for image file format, reflection resolution, colour depth and mesh shape.
/// </summary>
public enum IMGFormat
{
	Tga = 0,
	Jpg = 1,
}

public enum ReflectionRenderResolution
{
	Low = 0,
	Medium = 1,
	High = 2,
}

public enum RenderColorDepth
{
	RGB565 = 0,
	ARGB32 = 1,
}

public enum MeshShapeType
{
	Fill = 0,
	Tube = 1,
	Box = 2,
	Ribbon = 3,
}
