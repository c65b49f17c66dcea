using UnityEngine;
using System.Reflection;
using System;

// This class is an attribute for marking class fields as required. It is later used for checking and validating inside the ZenEngine.
[AttributeUsage(AttributeTargets.Field,AllowMultiple=false)]
public class RequiresLinkToGameObject : Attribute 
{
	public RequiresLinkToGameObject()
	{
	}
	
	public void Validate(FieldInfo field, Component componentInstance)
	{
		Type fieldType = field.FieldType;
		// GameObject is sealed in Unity, so in practice only the exact type passes this check.
		if (fieldType == typeof(GameObject) || fieldType.IsSubclassOf(typeof(GameObject)))
		{
			GameObject fieldValue = field.GetValue(componentInstance) as GameObject;
			if (fieldValue == null)
			{
				Debug.LogError("Field '" + field.Name + "' is not linked to any GameObject.", componentInstance);
			}
		}
		else
		{
			Debug.LogError("Field '" + field.Name + "' must be of type GameObject. Type is '" + fieldType.Name + "'", componentInstance);
		}
	}
};
