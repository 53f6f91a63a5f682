namespace PelraNex.Controls{
	/// <summary>
	/// A control that shows or edits one value.
	/// </summary>
	public interface IValue{
		object Value{get;set;}
	}
}
