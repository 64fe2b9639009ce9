/*
 * Defines a routing effect that carries long-click and short-click commands, each with an optional
 * parameter, as attached properties on whatever element the effect is added to. At runtime
 * Xamarin.Forms resolves the effect, through the ID given to the base constructor, to a platform
 * effect registered under that group and name, which can read these values through the static Get
 * methods.
 */
using Xamarin.Forms;
using System.Windows.Input;

namespace PelleLor.SPS.MBL.Effects
{
    public class LongPressedEffect : RoutingEffect
    {
        /// <summary>
        /// Attached properties can be set on any BindableObject, not only on this type; all four
        /// default to null.
        /// </summary>
        public static readonly BindableProperty LongClickCommandProperty =
          BindableProperty.CreateAttached(
            propertyName: "LongClickCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(LongPressedEffect),
            defaultValue: null);

        public static ICommand GetLongClickCommand(BindableObject view) => (ICommand)view.GetValue(LongClickCommandProperty);

        public static void SetLongClickCommand(BindableObject view, ICommand value) => view.SetValue(LongClickCommandProperty, value);

        public static readonly BindableProperty LongClickCommandParameterProperty =
        BindableProperty.CreateAttached(
            propertyName: "LongClickCommandParameter",
            returnType: typeof(object),
            declaringType: typeof(LongPressedEffect),
            defaultValue: null);

        public static object GetLongClickCommandParameter(BindableObject view) => view.GetValue(LongClickCommandParameterProperty);

        public static void SetLongClickCommandParameter(BindableObject view, object value) => view.SetValue(LongClickCommandParameterProperty, value);


        public static readonly BindableProperty ShortClickCommandProperty =
           BindableProperty.CreateAttached(
           propertyName: "ShortClickCommand",
           returnType: typeof(ICommand),
           declaringType: typeof(LongPressedEffect),
           defaultValue: null);

        public static ICommand GetShortClickCommand(BindableObject view) => (ICommand)view.GetValue(ShortClickCommandProperty);

        public static void SetShortClickCommand(BindableObject view, ICommand value) => view.SetValue(ShortClickCommandProperty, value);

        public static readonly BindableProperty ShortClickCommandParameterProperty =
            BindableProperty.CreateAttached(
                propertyName: "ShortClickCommandParameter",
                returnType: typeof(object),
                declaringType: typeof(LongPressedEffect),
                defaultValue: null);

        public static object GetShortClickCommandParameter(BindableObject view) =>
            view.GetValue(ShortClickCommandParameterProperty);

        public static void SetShortClickCommandParameter(BindableObject view, object value) =>
            view.SetValue(ShortClickCommandParameterProperty, value);

        /// <summary>
        /// The ID must equal a platform effect's resolution group name and effect name joined by a
        /// dot; if none matches, Xamarin.Forms substitutes a null effect that does nothing.
        /// </summary>
        public LongPressedEffect() : base("PelleLor.SPS.MBL.Effects.LongPressedEffect")
        {
        }

    }
}
