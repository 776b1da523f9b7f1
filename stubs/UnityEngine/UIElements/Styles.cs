// Stand-in for UI Toolkit's style values: IStyle, IResolvedStyle, Length, StyleLength, StyleEnum, StyleColor, StyleBackground.
using System;

namespace UnityEngine.UIElements
{
    public enum DisplayStyle { Flex, None }
    public enum LengthUnit { Pixel, Percent }

    public interface IStyle
    {
        StyleEnum<DisplayStyle> display { get; set; }
        StyleLength height { get; set; }
        StyleLength top { get; set; }
        StyleBackground backgroundImage { get; set; }
        StyleColor backgroundColor { get; set; }
        StyleColor unityBackgroundImageTintColor { get; set; }
    }

    internal class InlineStyle : IStyle
    {
        public StyleEnum<DisplayStyle> display { get; set; }
        public StyleLength height { get; set; }
        public StyleLength top { get; set; }
        public StyleBackground backgroundImage { get; set; }
        public StyleColor backgroundColor { get; set; }
        public StyleColor unityBackgroundImageTintColor { get; set; }
    }

    public interface IResolvedStyle
    {
        float height { get; }
    }

    public struct Length
    {
        public Length(float value, LengthUnit unit = LengthUnit.Pixel) { this.value = value; this.unit = unit; }
        public float value { get; set; }
        public LengthUnit unit { get; set; }
        public static Length Percent(float value) => new Length(value, LengthUnit.Percent);
        public static implicit operator Length(float value) => new Length(value);
    }

    /// <summary>
    /// This stub has no style keywords, so an unset length reads as 0 pixels rather than as a
    /// keyword.
    /// </summary>
    public struct StyleLength
    {
        public StyleLength(Length v) { value = v; }
        public Length value { get; set; }
        public static implicit operator StyleLength(Length v) => new StyleLength(v);
        public static implicit operator StyleLength(float v) => new StyleLength(v);
    }

    public struct StyleEnum<T> where T : struct, IConvertible
    {
        public StyleEnum(T v) { value = v; }
        public T value { get; set; }
        public static implicit operator StyleEnum<T>(T v) => new StyleEnum<T>(v);
    }

    public struct StyleColor
    {
        public StyleColor(Color v) { value = v; }
        public Color value { get; set; }
        public static implicit operator StyleColor(Color v) => new StyleColor(v);
    }

    public struct Background
    {
        public Texture2D texture { get; set; }
        public Sprite sprite { get; set; }
    }

    public struct StyleBackground
    {
        public StyleBackground(Background v) { value = v; }
        public StyleBackground(Texture2D v) { value = new Background { texture = v }; }
        public StyleBackground(Sprite v) { value = new Background { sprite = v }; }
        public Background value { get; set; }
        public static implicit operator StyleBackground(Background v) => new StyleBackground(v);
        public static implicit operator StyleBackground(Texture2D v) => new StyleBackground(v);
    }
}
