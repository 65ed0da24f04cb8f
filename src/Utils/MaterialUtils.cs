/*
 * Writes one named property of a material's shader, either a colour or a float, through Unity's
 * Material.SetColor and SetFloat.
 */
using UnityEngine;

namespace Utils
{
    public static class MaterialUtils
    {
        public static void SetMaterialValue(Material material, string propertyName, Color value)
        {
            material.SetColor(propertyName, value);
        }

        public static void SetMaterialValue(Material material, string propertyName, float value)
        {
            material.SetFloat(propertyName, value);
        }
    }
}
