/// <summary>
/// Lets any instance of a derived class be tested directly as a condition: true for a non-null
/// reference, false for null.
/// </summary>
public class Nullable {	
	public static implicit operator bool (Nullable o) {
        return o != null;
	}
}
