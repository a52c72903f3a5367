/// <summary>
/// Declares theme categories, with None last, and eight color tags.
/// </summary>
public enum Category {
	Animals,
	Things,
	Buildings,
	Vehicles,
	None
}

public enum ColorTag {
    white, gray, black,
    red, yellow, green, blue, brown

}
