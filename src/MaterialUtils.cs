/*
 * Reads and changes the materials on a GameObject's renderer and on the renderers of its direct
 * children. GetMaterials is the common source: nearly every setter calls it and then changes
 * shader, texture, colour or alpha on each entry. The setters that return a list hand back the
 * shared list from GetMaterials, so a caller can keep working on those same materials.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialUtils
{
    private static string SHADER_NAME_DIFFUSE = "Diffuse";
    private static string SHADER_REFLECTIVE_DIFFUSE = "Reflective/Diffuse";
    private static string SHADER_REFLECTIVE_TRANSPARENT = "Reflective/Transparent/Diffuse";

    private static string SHADER_REFLECTIVE_CUSTOM = "Bravirix/CheapReflective";
    private static string SHADER_REFLECTIVE_CUSTOM_COLOR = "Bravirix/CheapReflectiveColor";
    private static string SHADER_REFLECTIVE_CUSTOM_TRANSPARENT = "Bravirix/CheapReflectiveTransparency";

    /// <summary>
    /// Reused buffers: every GetMaterials or GetMainColors call clears and refills them and returns
    /// the same list object. A list a caller keeps is therefore overwritten by the next call, and
    /// must be copied if it is needed for longer.
    /// </summary>
    private static List<Material> m_TempMaterials = new List<Material>();
    private static List<Color> m_TempColors = new List<Color>();

    /// <summary>
    /// Fills every material slot with the one given material, on the object itself and on its
    /// direct children.
    /// </summary>
    public static void SetMaterial(GameObject gameObject, Material material)
    {
        if (gameObject.renderer)
        {
            Material[] materials = gameObject.renderer.materials;

            for (int i = 0; i < materials.Length; i++)
            {
                materials[i] = material;
            }

            gameObject.renderer.materials = materials;
        }

        // Only immediate children are visited, because iterating a Transform gives just its direct
        // children. Children with the five listed names keep their materials, while GetMaterials
        // and the other setters do include them.
        foreach (Transform child in gameObject.transform)
        {
            string nameParts = child.gameObject.name;
            if (!nameParts.Equals("Trail") &&
                !nameParts.Equals("TargetGlow") &&
                !nameParts.Equals("ChargeGlow") &&
                !nameParts.Equals("ShootEffect") &&
                !nameParts.Equals("DangerIcon"))
            {
                if (child.renderer)
                {
                    Material[] materials = child.renderer.materials;

                    for (int i = 0; i < materials.Length; i++)
                    {
                        materials[i] = material;
                    }

                    child.renderer.materials = materials;
                }
            }
        }
    }

    /// <summary>
    /// Order is fixed: the root's materials first, then each direct child's in sibling order.
    /// Index-based callers such as SetTransparentSpecularMaterial depend on this order. Reading
    /// renderer.materials gives per-renderer instances, so changes affect only this object, not
    /// other users of a shared material.
    /// </summary>
    public static List<Material> GetMaterials(GameObject gameObject)
    {
        m_TempMaterials.Clear();

        if (gameObject.renderer)
        {
            Material[] materials = gameObject.renderer.materials;
            for (int i = 0; i < materials.Length; i++)
            {
                m_TempMaterials.Add(materials[i]);
            }
        }

        foreach (Transform child in gameObject.transform)
        {
            if (child.renderer)
            {
                Material[] materials = child.renderer.materials;
                for (int i = 0; i < materials.Length; i++)
                {
                    m_TempMaterials.Add(materials[i]);
                }
            }
        }

        return m_TempMaterials;
    }

    /// <summary>
    /// Builds the colours from GetMaterials in the same order, so entry i belongs to material i.
    /// This is the shape the list overload of SetTransparentSpecularMaterial expects.
    /// </summary>
    public static List<Color> GetMainColors(GameObject gameObject)
    {
        m_TempColors.Clear();

        List<Material> materials = GetMaterials(gameObject);

        foreach (Material material in materials)
        {
            m_TempColors.Add(material.color);
        }

        return m_TempColors;
    }

    /// <summary>
    /// Writes a named colour property, so a shader's colour slot other than the main colour can be
    /// set.
    /// </summary>
    public static void SetMainColor(GameObject gameObject, Color color, string property)
    {
        List<Material> materials = GetMaterials(gameObject);

        if (materials.Count > 0)
        {
            foreach (Material material in materials)
            {
                material.SetColor(property, color);
            }
        }
    }

    public static void SetMainColor(GameObject gameObject, Color color)
    {
        List<Material> materials = GetMaterials(gameObject);

        if (materials.Count > 0)
        {
            foreach (Material material in materials)
            {
                material.color = color;
            }
        }
    }

    /// <summary>
    /// Takes 0–255 components and keeps the existing alpha: r 255, g 128, b 0 becomes 1, 0.502, 0.
    /// </summary>
    public static void SetMainColor(float r, float g, float b, Material material)
    {
        Color color = material.GetColor("_Color");
        color.r = r / 255f;
        color.g = g / 255f;
        color.b = b / 255f;
        material.color = color;
    }

    /// <summary>
    /// Only materials using the two built-in reflective shaders are changed. Others are skipped
    /// without notice.
    /// </summary>
    public static void SetReflectionColor(GameObject gameObject, Color color)
    {
        List<Material> materials = GetMaterials(gameObject);

        if (materials.Count > 0)
        {
            foreach (Material material in materials)
            {
                if (material.shader.name == SHADER_REFLECTIVE_DIFFUSE || material.shader.name == SHADER_REFLECTIVE_TRANSPARENT)
                {
                    material.SetColor("_ReflectColor", color);
                }
            }
        }
    }

    public static void SetCustomReflectionColor(GameObject gameObject, Color color, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        if (materials.Count > 0)
        {
            foreach (Material material in materials)
            {
                if (material.shader.name == SHADER_REFLECTIVE_CUSTOM || material.shader.name == SHADER_REFLECTIVE_CUSTOM_TRANSPARENT)
                {
                    // Color is a value type, so only the local copy receives the alpha. It applies
                    // to the custom opaque and transparent reflective shaders, but not to the
                    // colour variant.
                    color.a = alpha;
                    material.SetColor("_ReflTint", color);
                }
            }
        }
    }

    public static void SetCustomReflectionMap(GameObject gameObject, Cubemap reflectionMap)
    {
        List<Material> materials = GetMaterials(gameObject);

        if (materials.Count > 0)
        {
            foreach (Material material in materials)
            {
                if (material.shader.name == SHADER_REFLECTIVE_CUSTOM || material.shader.name == SHADER_REFLECTIVE_CUSTOM_TRANSPARENT)
                {
                    material.SetTexture("_Cube", reflectionMap);
                }
            }
        }
    }

    /// <summary>
    /// Changes only the alpha of each material's main colour and keeps its RGB values.
    /// </summary>
    public static void SetAlpha(GameObject gameObject, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        foreach (Material material in materials)
        {
            SetAlpha(alpha, material);
        }
    }

    public static void SetAlpha(float alpha, Material[] materials)
    {
        for (int i = 0; i < materials.Length; i++)
        {
            SetAlpha(alpha, materials[i]);
        }
    }

    public static void SetAlpha(float alpha, Material material)
    {
        Color color = material.color;
        color.a = alpha;
        material.color = color;
    }

    /// <summary>
    /// Writes the tint into "_MainTint", not the main colour, with the alpha replaced.
    /// </summary>
    public static void SetTint(float alpha, Color mainColor, Material material)
    {
        Color color = mainColor;
        color.a = alpha;
        material.SetColor("_MainTint", color);
    }

    /// <summary>
    /// A null texture keeps each material's current texture. The shader itself is not changed, so
    /// the alpha only shows if the shader already supports transparency.
    /// </summary>
    public static List<Material> SetTransparentMaterial(GameObject gameObject, Texture mainTexture, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            SetAlpha(alpha, materials[i]);
        }

        return materials;
    }

    public static List<Material> SetTransparentMaterial(GameObject gameObject, Color mainColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].color = mainColor;
            SetAlpha(alpha, materials[i]);
        }

        return materials;
    }

    public static List<Material> SetTransparentMaterial(GameObject gameObject, Texture mainTexture, Color mainColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].color = mainColor;
            SetAlpha(alpha, materials[i]);
        }

        return materials;
    }

    public static List<Material> SetTransparentSpecularMaterial(GameObject gameObject, Color mainColor, Color specularColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].color = mainColor;
            materials[i].SetColor("_SpecColor", specularColor);
            SetAlpha(alpha, materials[i]);
        }

        return materials;
    }

    /// <summary>
    /// mainColors is read by material index, so it needs at least as many entries as GetMaterials
    /// returns, in that order. A shorter list throws.
    /// </summary>
    public static List<Material> SetTransparentSpecularMaterial(GameObject gameObject, List<Color> mainColors, Color specularColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].color = mainColors[i];
            materials[i].SetColor("_SpecColor", specularColor);
            SetAlpha(alpha, materials[i]);
        }

        return materials;
    }

    /// <summary>
    /// Switches every material to the built-in transparent reflective shader before setting
    /// texture, colour, cubemap, reflection colour and alpha. The shader is assigned first, so the
    /// later properties are set on the new shader.
    /// </summary>
    public static List<Material> SetTransparentReflectionMaterial(GameObject gameObject, Texture mainTexture, Cubemap reflectionMap, Color mainColor, Color reflectionColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].shader = Shader.Find(SHADER_REFLECTIVE_TRANSPARENT);
            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].color = mainColor;
            materials[i].SetTexture("_Cube", reflectionMap);
            materials[i].SetColor("_ReflectColor", reflectionColor);
            SetAlpha(alpha, materials[i]);
        }

        return materials;
    }

    public static List<Material> SetDiffuseMaterial(GameObject gameObject, Texture mainTexture)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].shader = Shader.Find(SHADER_NAME_DIFFUSE);
            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            SetAlpha(1f, materials[i]);
        }

        return materials;
    }

    /// <summary>
    /// Unlike the other two diffuse overloads, this one clears the texture, so only the plain
    /// colour is shown. All three diffuse overloads force alpha to 1.
    /// </summary>
    public static List<Material> SetDiffuseMaterial(GameObject gameObject, Color mainColor)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].shader = Shader.Find(SHADER_NAME_DIFFUSE);
            materials[i].mainTexture = null;
            materials[i].color = mainColor;
            SetAlpha(1f, materials[i]);
        }

        return materials;
    }

    public static List<Material> SetDiffuseMaterial(GameObject gameObject, Texture mainTexture, Color mainColor)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].shader = Shader.Find(SHADER_NAME_DIFFUSE);
            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].color = mainColor;
            SetAlpha(1f, materials[i]);
        }

        return materials;
    }

    public static List<Material> SetReflectionMaterial(GameObject gameObject, Texture mainTexture, Cubemap reflectionMap, Color mainColor, Color reflectionColor)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].shader = Shader.Find(SHADER_REFLECTIVE_DIFFUSE);
            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].color = mainColor;
            materials[i].SetTexture("_Cube", reflectionMap);
            materials[i].SetColor("_ReflectColor", reflectionColor);
            SetAlpha(1f, materials[i]);
        }

        return materials;
    }

    /// <summary>
    /// withColor chooses between the two custom reflective shaders. Only the shader, the texture
    /// and the cubemap are set here; colour and alpha stay as they were.
    /// </summary>
    public static List<Material> SetCustomReflectionMaterial(GameObject gameObject, Texture mainTexture, Cubemap reflectionMap, bool withColor)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            if (withColor)
            {
                materials[i].shader = Shader.Find(SHADER_REFLECTIVE_CUSTOM_COLOR);
            }
            else
            {
                materials[i].shader = Shader.Find(SHADER_REFLECTIVE_CUSTOM);
            }

            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].SetTexture("_Cube", reflectionMap);
        }

        return materials;
    }

    public static List<Material> SetCustomReflectionTransparentMaterial(GameObject gameObject, Texture mainTexture, Cubemap reflectionMap, Color mainColor, float alpha)
    {
        List<Material> materials = GetMaterials(gameObject);

        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].shader = Shader.Find(SHADER_REFLECTIVE_CUSTOM_TRANSPARENT);
            if (mainTexture != null)
            {
                materials[i].mainTexture = mainTexture;
            }

            materials[i].SetTexture("_Cube", reflectionMap);
            // The alpha is written into the local copy of mainColor and sent as the reflection
            // tint. The material's main colour is not changed.
            mainColor.a = alpha;
            materials[i].SetColor("_ReflTint", mainColor);
        }

        return materials;
    }
}
