//! Rango de valores con inicio y fin.
public interface IRange<T>
{
	T Start { get; }
	T End { get; }
	bool Includes(T value);
	bool Includes(IRange<T> range);
}
