//! Direcciones de un gesto de deslizamiento.
public enum SwipeDirection {
	UP,
	DOWN,
	LEFT,
	RIGHT
}
