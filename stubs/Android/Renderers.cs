// Stand-in for the renderer base classes of Xamarin.Forms.Platform.Android (VisualElementRenderer,
// ViewRenderer, CarouselPageRenderer, SwitchRenderer, LabelRenderer): the platform makes the renderer
// registered for each shown element with [assembly: ExportRenderer] and hands it the element
// (OnElementChanged), as the real platform does; when its page leaves, the renderer leaves the window.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;
using Host = AndroidHost.Device;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer() : base(Host.Top)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;
        AView IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
            Element.PropertyChanged += OnElementPropertyChanged;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            RemoveAllViews();
            AddView(control);
        }
    }

    public class ViewRenderer : ViewRenderer<View, AView>
    {
    }

    public class CarouselPageRenderer : VisualElementRenderer<CarouselPage>
    {
    }

    public class SwitchRenderer : ViewRenderer<Switch, global::Android.Widget.Switch>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            if (Control == null) SetNativeControl(new global::Android.Widget.Switch(Context));
            Update();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) => Update();

        void Update()
        {
            Control.Checked = Element.IsToggled;
            Control.Enabled = Element.IsEnabled;
        }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control == null) SetNativeControl(new global::Android.Widget.TextView(Context));
            Control.Text = Element.Text;
        }

        /// <summary>
        /// Only Text follows the Label here, while the real LabelRenderer also applies the text
        /// color, font and alignment.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Label.TextProperty.PropertyName) Control.Text = Element.Text;
        }
    }

    /// <summary>The renderers of the shown pages' elements.</summary>
    public static class Renderers
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Made = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static readonly Dictionary<Page, List<IVisualElementRenderer>> ByPage = new Dictionary<Page, List<IVisualElementRenderer>>();

        public static IVisualElementRenderer Of(VisualElement element) => Made.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>Makes the renderers of a shown page's elements that have none yet, and lets those of pages that left go.</summary>
        internal static void Follow(Page shown, IEnumerable<Page> stacked)
        {
            foreach (var gone in ByPage.Keys.Except(stacked).ToList())
            {
                foreach (var renderer in ByPage[gone])
                {
                    renderer.View.DetachFromWindow();
                    renderer.View.Dispose();
                }
                ByPage.Remove(gone);
            }
            if (!ByPage.TryGetValue(shown, out var made)) ByPage[shown] = made = new List<IVisualElementRenderer>();
            foreach (var element in Elements(shown).OfType<VisualElement>())
            {
                if (Made.TryGetValue(element, out _)) continue;
                var type = Registrar.Registered.GetHandlerType(element.GetType());
                if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type)) continue;
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(type);
                Made.Add(element, renderer);
                made.Add(renderer);
                renderer.SetElement(element);
                var metrics = Host.Top.Resources.DisplayMetrics;
                // Each renderer is laid out over the whole display, while the real platform lays a
                // view out at its element's bounds.
                renderer.View.Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
            }
        }

        static IEnumerable<Element> Elements(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Elements));
    }
}
