/**Example of a class with variables which will be serialized.
 * \see StandAloneDemo
 */
public class MyObject {
	/// <summary>
	/// The private setter means only code inside MyObject can assign Name.
	/// </summary>
	public string Name {get; private set;}
	public int Test;
}
