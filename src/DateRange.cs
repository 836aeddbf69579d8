using System;

//! Clase manejador de los rangos de fechas necesario.
public class DateRange : IRange<DateTime>
{
	public DateRange(DateTime start, DateTime end) {
		Start = start;
		End = end;
	}

	//! Dato de inicio del rango.
	//! Dato fin de rango.
	public DateTime Start { get; private set; }
	public DateTime End { get; private set; }

	//! Indica si una fecha esta incluida en el rango.
	/*! \param[value] Valor de la fecha a comprobar.
	 *  \return Retorna si un fecha pasado como parámetro esta comprendido entre las dos fechas en las que se divide el rango.
	 */
	public bool Includes(DateTime value) {
	    // Both bounds are inclusive, but End is at midnight, so any time later on the last day
	    // falls outside the range; e.g. 17:00 on 3 December is excluded.
	    return (Start <= value) && (value <= End);
	}

	
	//! Indica si una fecha esta incluida en el rango.
	/*! \param[range] Rando a comprobar.
	 *  \return Retorna si una rango de fechas esta comprendido dentro del rango de fechas general.
	 */
	public bool Includes(IRange<DateTime> range) {
	    // True only when the other range lies entirely inside this one; partial overlap returns
	    // false.
	    return (Start <= range.Start) && (range.End <= End);
	}
}
