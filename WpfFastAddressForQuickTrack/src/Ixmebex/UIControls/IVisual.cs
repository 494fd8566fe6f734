namespace Ixmebex.UIControls
{
	/// <summary>
	/// A custom visual in the UIControl framework that holds data specific to it.
	/// </summary>
	public interface IVisual
	{
		#region Public API
		/// <summary>
		/// Allows the visual to update any scene specific information it has with regards to adding, removing or updating graphic elements it may have.
		/// </summary>
		void Update();
		#endregion
	}
}
