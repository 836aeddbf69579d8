//! Modos de renderizado de un material.
public enum BlendMode {
	Opaque,
	Cutout,
	Fade,
	Transparent
}
