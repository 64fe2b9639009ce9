/*
 * On attach, the behavior finds the named event on the view by reflection, binds OnEvent to it as
 * a delegate of the event's own handler type, and subscribes; on detach it unsubscribes that same
 * delegate. Between the two, it keeps its BindingContext equal to the view's, so a Command binding
 * resolves against the view model. Each firing runs Command with the converted args when
 * CanExecute allows.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Behaviors
{
    /// <summary>
    /// Runs Command when the view's event EventName fires, with the event args passed through
    /// Converter when one is set. It takes the view's BindingContext, so Command binds against the
    /// page's view model.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create("EventName", typeof(string), typeof(EventToCommandBehavior), null);
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command", typeof(ICommand), typeof(EventToCommandBehavior), null);
        public static readonly BindableProperty ConverterProperty =
            BindableProperty.Create("Converter", typeof(IValueConverter), typeof(EventToCommandBehavior), null);

        private View _view;
        private EventInfo _eventInfo;
        /// <summary>
        /// Kept so that detaching removes the exact delegate that attaching added.
        /// </summary>
        private Delegate _handler;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public IValueConverter Converter
        {
            get { return (IValueConverter)GetValue(ConverterProperty); }
            set { SetValue(ConverterProperty, value); }
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _view = bindable;
            // Copied once here, then kept in step through BindingContextChanged.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;

            // EventName must already be set; a view that lacks that event throws ArgumentException
            // at attach time.
            _eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"EventToCommandBehavior: {bindable.GetType().Name} has no event '{EventName}'");
            // OnEvent takes two object parameters, so it can bind to handler types whose
            // parameters are reference types, such as EventHandler<TextChangedEventArgs>.
            _handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            _eventInfo.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            // Clearing the context drops the link to the view model once the view is gone.
            BindingContext = null;
            _view = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _view.BindingContext;
        }

        private void OnEvent(object sender, object eventArgs)
        {
            var command = Command;
            if (command == null)
                return;

            // The converter gets the raw args with no parameter and no culture; without a
            // converter, the args themselves become the command parameter.
            var parameter = Converter == null ? eventArgs : Converter.Convert(eventArgs, typeof(object), null, null);
            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
