using System;
using System.Collections.Generic;

//! Clase manejadora de las fechas.
public class DateInfo
{
	private static DateInfo instance; //!< Instancia estatica.
	/// <summary>
	/// The key is the scene id; list positions are the index that Includes returns.
	/// </summary>
	private static Dictionary<int, List<DateRange>> dateRangesList = null;

	private DateInfo(){
		LoadDatesRanges ();
	}

	//! Obtiene la instancia estatica del handler.
	public static DateInfo GetInstance(){
		if (instance == null)
			instance = new DateInfo ();
		
		return instance;
	}

	//! Obtiene la fecha actual.
	public DateTime GetCurrentDate(){
		// Uses local device time, so changing the device clock changes which content is unlocked.
		return DateTime.Now;
	}

	//! Realiza la carga de los rangos de fechas para cada escena disponible.
	private static void LoadDatesRanges() {
		dateRangesList = new Dictionary<int, List<DateRange>>();
		// Ranges are contiguous and non-overlapping, so at most one matches a date; the order of
		// the list defines the returned index.
		dateRangesList[1] = new List<DateRange>(new DateRange[] {
			new DateRange(new DateTime(2017, 7, 24), new DateTime(2017, 12, 3)), 
			new DateRange(new DateTime(2017, 12, 4), new DateTime(2017, 12, 10)), 
			new DateRange(new DateTime(2017, 12, 11), new DateTime(2017, 12, 17)),
			new DateRange(new DateTime(2017, 12, 18), new DateTime(2017, 12, 24)),
			new DateRange(new DateTime(2017, 12, 25), new DateTime(2017, 12, 31)),
			new DateRange(new DateTime(2018, 1, 1), new DateTime(2018, 1, 5)),
		});

		dateRangesList[3] = new List<DateRange>(new DateRange[] {
			new DateRange(new DateTime(2017, 7, 24), new DateTime(2017, 10, 29)),
			new DateRange(new DateTime(2017, 10, 30), new DateTime(2017, 11, 12)),
			new DateRange(new DateTime(2017, 11, 13), new DateTime(2017, 11, 26)),
			new DateRange(new DateTime(2017, 11, 27), new DateTime(2017, 12, 10)),
			new DateRange(new DateTime(2017, 12, 11), new DateTime(2017, 12, 24)),
		});	

	}

	//! Comprueba a que rango de fecha pertenece la fecha indicada por parametro para la escena indicada.
	/*! \param[idScene] Id de la escena.
	 *  \param[currentDate] Fecha a comprbar.
	 *  \return Devuelve el rango de fecha de la escena que incluye la fecha establecida.
	 */
	public int Includes(int idScene, DateTime currentDate) {
			// Throws KeyNotFoundException for scene ids other than 1 and 3.
			List<DateRange> dates = dateRangesList [idScene];
			for (int i = 0; i < dates.Count; i++) {
				if (dates [i].Includes (currentDate)) {
					return i;
				}
			}
		// -1 means the date lies outside every range, before the first or after the last.
		return -1;
	}
}
