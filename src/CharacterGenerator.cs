using UnityEngine;

/// <summary>
/// A pet's look: its part indices and colour (the art is a placeholder, so they are only kept; the
/// colour tints the pet's hearts).
/// </summary>
public class CharacterGenerator : MonoBehaviour
{
    public int m_bodyIndex;
    public int m_earIndex;
    public int m_eyeIndex;
    public int m_mouthIndex;
    public int m_colorIndex;
    public int m_materialIndex;
    public Color m_color = Color.white;

    public void SetPet(int body, int ear, int eye, int mouth, int color, int material, string colorHex)
    {
        m_bodyIndex = body;
        m_earIndex = ear;
        m_eyeIndex = eye;
        m_mouthIndex = mouth;
        m_colorIndex = color;
        m_materialIndex = material;
        ColorUtility.TryParseHtmlString(colorHex, out m_color);
    }
}
