/*
 * Reads and writes a material parameter by name, picking the typed Material getter or setter that
 * matches the given parameter type. Values cross as boxed objects, so a value read by
 * GetParameterValueFor can be handed straight back to SetParameterValueFor with the same type.
 */
using UnityEngine;

namespace GameRecorders
{
    public static class MaterialUtils
    {
        public static object GetParameterValueFor(Material material, MaterialParameterType type, string name)
        {
            switch (type)
            {
                case MaterialParameterType.Float: return material.GetFloat(name);
                case MaterialParameterType.Int: return material.GetInt(name);
                case MaterialParameterType.Color: return material.GetColor(name);
                case MaterialParameterType.Vector: return material.GetVector(name);
                case MaterialParameterType.Texture: return material.GetTexture(name);
                // A type outside the enum's members, such as an int cast to it, throws.
                default:
                    throw new NotImplementedEnumException(type);
            }
        }

        public static void SetParameterValueFor(Material material, MaterialParameterType type, string name, object value)
        {
            switch (type)
            {
                // Each cast unboxes, so the boxed value must be exactly that type: a boxed double
                // or int given for Float throws InvalidCastException.
                case MaterialParameterType.Float: material.SetFloat(name, (float)value); break;
                case MaterialParameterType.Int: material.SetInt(name, (int)value); break;
                case MaterialParameterType.Color: material.SetColor(name, (Color)value); break;
                case MaterialParameterType.Vector: material.SetVector(name, (Vector4)value); break;
                case MaterialParameterType.Texture: material.SetTexture(name, (Texture)value); break;
                default:
                    throw new NotImplementedEnumException(type);
            }
        }
    }
}
