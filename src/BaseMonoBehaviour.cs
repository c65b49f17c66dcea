using System.Reflection;

using UnityEngine;

/// <summary>
/// Base mono behaviour to extend from.
/// This class will provide custom attribute handling to all extended classes.
/// </summary>
public class BaseMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// Start this instance.
    /// Process attributes on fields.
    /// See RequiredAttribute and RequiresLinkToGameObject.
    /// </summary>
    protected virtual void Start()
    {
        // Public and private instance fields of the concrete type are checked; inherited private
        // fields are not returned by GetFields.
        var fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (var field in fields)
        {
            var attribute = GetCustomAttribute<RequiresLinkToGameObject>(field);
            if (attribute != null)
            {
                attribute.Validate(field, this);
            }

            var requiredOrLinkedAttribute = GetCustomAttribute<RequiredOrLinkedComponent>(field);
            if (requiredOrLinkedAttribute != null)
            {
                requiredOrLinkedAttribute.Validate(field, this);
            }
        }
    }

    /// <summary>
    /// Gets the custom attribute.
    /// </summary>
    /// <returns>The custom attribute.</returns>
    /// <param name="field">Field where attribute is.</param> 
    /// <typeparam name="T">Type of attribute to get.</typeparam>
    public static T GetCustomAttribute<T>(FieldInfo field) where T : System.Attribute
    {
        // Returns null when the field lacks the attribute; throws if it is applied more than once.
        return System.Attribute.GetCustomAttribute(field, typeof(T)) as T;
    }
}
