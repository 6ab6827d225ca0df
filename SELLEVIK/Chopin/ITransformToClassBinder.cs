namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Marks a class whose public fields are bound, by field name, to the components of the
	/// children of a transform (see TransformToClassBinder and UnityExtensionMethod.Bind).
	/// </summary>
	public interface ITransformToClassBinder
	{
	}
}
