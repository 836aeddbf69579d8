using UnityEngine;

//!  Clase para almacenar la informacion de una animaion.
public class AnimInfo {

	/// <summary>
	/// Default values of 0 add no delay before or after the animation.
	/// </summary>
	public AnimInfo (int idAnim, float preTime = 0, float postTime = 0) {
		this.idAnim = idAnim;
		this.preTime = preTime;
		this.postAnim = postTime;
	}

	//! Obtiene o establece el tiempo anterior al indicativo para la reproduccion de la animacion.
	public float preTime {
		get;
		set;
	}
	//! Obtiene o establece el tiempo posterior añadido a la duracion de la animaicon.
	public float postAnim {
		get;
		set;
	}
	//! Obtiene o establece el ID de la animacion.
	public int idAnim {
		get;
		set;
	}
}
