using System;
using UnityEngine;
using System.Reflection;

// This class is an attribute for marking a class member as "must linked or, if not linked, we need to create a script for it".
// Currently implemented in ZenEngine for validation but, if we want, it can also be used on MonoBehaviours (inject logic in the Awake call, for example)
[AttributeUsage(AttributeTargets.Field,AllowMultiple=false)]
public class RequiredOrLinkedComponent : Attribute 
{
	public RequiredOrLinkedComponent(bool addIfNotFound = false)
	{
		this.AddIfNotFound = addIfNotFound;
	}

	public bool AddIfNotFound { get; private set; }
	
	/// <summary>
	/// An unset Component field is filled from the same GameObject first. A new component is added
	/// only when AddIfNotFound is true; otherwise the error is logged.
	/// </summary>
	public void Validate(FieldInfo field, Component componentInstance)
	{
		Type fieldType = field.FieldType;
		// IsSubclassOf excludes Component itself, so a field declared exactly as Component is
		// reported as the wrong type.
		if (fieldType.IsSubclassOf(typeof(Component)))
		{
			Component fieldValue = field.GetValue(componentInstance) as Component;

			// A field that already has a value is left untouched.
			if (fieldValue == null)
			{
				Component fieldValueComponent = componentInstance.GetComponent(fieldType);
				if (fieldValueComponent == null)
				{
					if (this.AddIfNotFound) {
						field.SetValue(componentInstance, componentInstance.gameObject.AddComponent(fieldType));
					} 
					else {
						Debug.LogError("Field '" + field.Name + "' is not linked nor there is a component of this type in the game object.", componentInstance);
					}
				}
				else
				{
					field.SetValue(componentInstance, fieldValueComponent);
				}
			}

		}
		else
		{
			Debug.LogError("Field '" + field.Name + "' must be of type Component.", componentInstance);
		}
	}
};
