using System;

namespace LorlaZa.Data.Stackmob.Model
{
	/// <summary>
	/// Enumeration containing all available serialization metadata.
	/// </summary>
	public enum SerializationMetadata
	{
		//PRIMITIVE
		Primitive,
		//OBJECT
		Object,
		//MODEL
		Model,
		//COUNTER
		Counter,
		//GEOPOINT
		Geopoint,
		//BINARY
		Binary,
		//PRIMITIVE ARRAY
		PrimitiveArray,
		//OBJECT ARRAY
		ObjectArray,
		// MODEL ARRAY
		ModelArray,
		// IGNORE
		Ignore
	}
}
