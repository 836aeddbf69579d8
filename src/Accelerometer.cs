using UnityEngine;

//!  Clase para cambios de orientacion del dispositivo con respecto a la superficie.
public class Accelerometer : MonoBehaviour {
	private const float THRESHOLD = -0.5f; //!< Rango de tolerancia para evitar falsos cambios.

	private bool result;
	private float currentValue;
	private float oldValue;


	void Start () {
		result = false;
		currentValue = oldValue = 0;
	}

	//! Evento de actualizacion.
	/*! \details Realiza la comprobacion de los cambios en la orientacion.
	 */
	void Update(){
		// Input.acceleration.z is about -1 when the device lies flat face up and about 0 when it
		// is held upright.
		currentValue = Input.acceleration.z;

		// Fires only when the threshold is crossed between two frames, not on every frame below
		// it; e.g. going from -0.3 to -0.8 notifies true once.
		if ((currentValue > THRESHOLD && oldValue <= THRESHOLD) || (currentValue < THRESHOLD && oldValue >= THRESHOLD)) {
			if (currentValue < THRESHOLD) {
				result = true;
			} else {
				result = false;
			}

			//Notificaria el cambio
			NotificateChangeOrientation(result);

			oldValue = currentValue;
		} 

		// Updated on every frame so the next comparison always uses the previous frame's reading.
		oldValue = currentValue;
	}

	//! Notifica cambio de orientacion a la vista de visualisacion de modelo.
	/*! \param[paper_monitor] Estado del dispositivo: true(papel)  false(monitor)
	 */
	private void NotificateChangeOrientation(bool paper_monitor) {
		// Scenes not listed here ignore the orientation change.
		switch (Utils.GetCurrentScene ()) {
		case "SantaClausAR":
		case "WiseMenAR":
			ControllerARPresentation.GetInstance ().NotificateChangeOrientation (paper_monitor);
			break;
		
		case "CatalogueAR":
			ControllerCatalogueAR.GetInstance().NotificateChangeOrientation(paper_monitor);
			break;
		}
	}
}
