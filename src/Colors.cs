/*
 * ScriptableObject palette with two colour arrays, normal and brighter, indexed the same way; the
 * getters return a colour or its six-digit RGB hex string, without alpha or a leading #.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="SO/Colors")]
public class Colors : ScriptableObject
{
    public Color[] normalColor;
    public Color[] brighterColor;

    public Color GetNormalColor(int index)
    {
        return normalColor[index];
    }

    public string GetNormalColorAsHexaDecimal(int index)
    {
        return ColorUtility.ToHtmlStringRGB(normalColor[index]);
    }

    public Color GetBrightrColor(int index)
    {
        return brighterColor[index];
    }

    public string GetBrighterColorAsHexaDecimal(int index)
    {
        return ColorUtility.ToHtmlStringRGB(brighterColor[index]);
    }
}
