// Stand-in for Android's views and widgets, dialogs, graphics and PDF pages (Android.Views, Android.Widget,
// Android.App dialogs, Android.Graphics, Android.Graphics.Pdf, Java.IO streams, FileProvider): views are
// made from the app's layout files, bitmaps carry the size of a real PNG or JPEG, a PDF's pages come with
// their real count and sizes; nothing is drawn. Dialogs are open on the device until a button is pressed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using AndroidHost;
using Android.Content;

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public class DisplayMetrics
    {
        public float Density { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }
}

namespace Android.Content
{
    public interface IDialogInterface
    {
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        /// <summary>The screen in pixels, from the device's configuration at 2.625 pixels per dp.</summary>
        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics
        {
            Density = 2.625f,
            WidthPixels = (int)(Device.Configuration.ScreenWidthDp * 2.625f),
            HeightPixels = (int)(Device.Configuration.ScreenHeightDp * 2.625f)
        };
    }
}

namespace Android
{
    public static partial class Resource
    {
        public static class Id
        {
            public const int Home = 0x0102002c;
        }

        public static class Attribute
        {
            public const int StateChecked = 0x010100a0;
            public const int StateEnabled = 0x0101009e;
        }
    }
}

namespace Android.Views
{
    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public class Window
    {
        /// <summary>
        /// Always null, where Android gives the focused view.
        /// </summary>
        public View CurrentFocus => null;
    }

    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }

    public class View : Java.Lang.Object
    {
        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
        }

        IOnClickListener _clickListener;

        public View(Context context) => Context = context;

        public Context Context { get; protected set; }
        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public ViewGroup Parent { get; internal set; }
        /// <summary>
        /// Always null, where Android gives an attached view's window token.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;
        public Android.Content.Res.Resources Resources => Context.Resources;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public event EventHandler Click;

        public void SetOnClickListener(IOnClickListener listener) => _clickListener = listener;

        public bool HasClickHandlers => Click != null || _clickListener != null;

        /// <summary>A touch: an enabled view runs its click handlers.</summary>
        public bool PerformClick()
        {
            // Android's performClick ignores Enabled and returns true only when a listener ran;
            // here a disabled view refuses and an enabled one always returns true.
            if (!Enabled) return false;
            Click?.Invoke(this, EventArgs.Empty);
            _clickListener?.OnClick(this);
            return true;
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Takes each spec's size whatever its mode, without OnMeasure, where an Android view
            // chooses its own size.
            MeasuredWidth = MeasureSpec.GetSize(widthMeasureSpec);
            MeasuredHeight = MeasureSpec.GetSize(heightMeasureSpec);
        }

        public void Layout(int l, int t, int r, int b)
        {
            Width = r - l;
            Height = b - t;
            // Always passes true for changed, where Android passes whether the bounds changed.
            OnLayout(true, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }

        protected virtual void OnDetachedFromWindow() { }

        /// <summary>The view leaves the screen.</summary>
        public void DetachFromWindow() => OnDetachedFromWindow();

        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;

        /// <summary>This view and the views inside it.</summary>
        public virtual IEnumerable<View> Descendants() { yield return this; }
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public IReadOnlyList<View> Children => _children;

        public void AddView(View child)
        {
            // No check for an existing parent; Android throws IllegalStateException then.
            child.Parent = this;
            _children.Add(child);
        }

        public void RemoveAllViews() => _children.Clear();

        internal override View Find(int id) => base.Find(id) ?? _children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

        public override IEnumerable<View> Descendants() => base.Descendants().Concat(_children.SelectMany(c => c.Descendants()));
    }

    /// <summary>Makes views from the app's layout files (Resources/layout/NAME.xml).</summary>
    public class LayoutInflater
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Context _context;

        LayoutInflater(Context context) => _context = context;

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = AppResources.NameOf(resource, "Layout");
            var layout = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml"));
            var view = Create(layout.Root);
            // Returns the inflated view even when attached, where Android returns the root.
            if (attachToRoot) root?.AddView(view);
            return view;
        }

        View Create(XElement element)
        {
            var type = ViewType(element.Name.LocalName);
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
            // Only id, visibility and text are read, with a null attribute set; text is kept as
            // written, so a @string reference is not resolved.
            var view = (View)(ctor != null ? ctor.Invoke(new object[] { _context, null }) : Activator.CreateInstance(type, _context));
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null) view.Id = AppResources.IdOf(id.Substring(id.IndexOf('/') + 1), "Id");
            var visibility = (string)element.Attribute(AndroidNs + "visibility");
            if (visibility != null) view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibility, true);
            if (view is Android.Widget.TextView text) text.Text = (string)element.Attribute(AndroidNs + "text");
            foreach (var child in element.Elements()) ((ViewGroup)view).AddView(Create(child));
            return view;
        }

        static Type ViewType(string name)
        {
            if (!name.Contains(".")) name = (name == "View" ? "Android.Views." : "Android.Widget.") + name;
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .First(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase) && typeof(View).IsAssignableFrom(t));
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        public string Text { get; set; }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public Android.Graphics.Bitmap Bitmap { get; private set; }
        public int ImageResource { get; private set; }

        public void SetImageBitmap(Android.Graphics.Bitmap bitmap) => Bitmap = bitmap;
        public void SetImageResource(int resId) => ImageResource = resId;

        /// <summary>The drawable's name, e.g. "ic_send".</summary>
        public string ImageName => ImageResource == 0 ? null : AppResources.NameOf(ImageResource, "Drawable");
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool HasStableIds => false;
        public virtual bool IsEnabled(int position) => true;
    }

    /// <summary>Shows each row its adapter makes.</summary>
    public class ListView : ViewGroup
    {
        BaseAdapter _adapter;

        public ListView(Context context) : base(context) { }
        public ListView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public BaseAdapter Adapter
        {
            get => _adapter;
            set
            {
                // Builds every row at once and disposes the previous adapter, unlike Android,
                // which asks for rows as they come into view; a null adapter throws here.
                _adapter?.Dispose();
                _adapter = value;
                RemoveAllViews();
                for (int i = 0; i < value.Count; i++) AddView(value.GetView(i, null, this));
            }
        }
    }

    public class Switch : View
    {
        public Switch(Context context) : base(context) { }
        public bool Checked { get; set; }
        public Android.Graphics.Drawables.Drawable ThumbDrawable { get; set; }
    }

    public class TimePicker : View
    {
        public TimePicker(Context context) : base(context) { }
    }
}

namespace Android.App
{
    using Android.Views;

    /// <summary>A dialog stays open on the device until one of its buttons is pressed or it is dismissed.</summary>
    public class Dialog : IDialogInterface
    {
        readonly List<(string text, int which, Action<int> press)> _buttons = new List<(string, int, Action<int>)>();

        public string Title { get; set; }
        public string Message { get; set; }
        public IEnumerable<string> Buttons => _buttons.Select(b => b.text);
        public bool IsShowing => Device.OpenDialogs.Contains(this);

        internal void AddButton(string text, int which, Action<int> press) => _buttons.Add((text, which, press));

        public void Show()
        {
            Device.OpenDialogs.Add(this);
            Device.Ask("dialog", $"{Title}{(Title == null ? "" : ": ")}{Message} [{string.Join("/", Buttons)}]");
        }

        public void Dismiss() => Device.OpenDialogs.Remove(this);

        /// <summary>The user presses a button: it closes the dialog and runs its handler.</summary>
        public void Press(string text)
        {
            var button = _buttons.First(b => string.Equals(b.text, text, StringComparison.OrdinalIgnoreCase));
            Dismiss();
            button.press(button.which);
        }
    }

    public class FragmentManager
    {
    }

    public class DialogFragment
    {
        Dialog _dialog;

        public Activity Activity { get; private set; }

        public virtual Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState) => new Dialog();

        public void Show(FragmentManager manager, string tag)
        {
            // Manager and tag are ignored and the dialog is made and shown at once, where Android
            // commits a fragment transaction first.
            Activity = Device.Top;
            _dialog = OnCreateDialog(null);
            _dialog.Show();
        }

        public void Dismiss() => _dialog?.Dismiss();
    }

    /// <summary>The time picker: the user's answer is a time such as "07:45".</summary>
    public class TimePickerDialog : Dialog
    {
        public interface IOnTimeSetListener
        {
            void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute);
        }

        readonly Context _context;
        readonly IOnTimeSetListener _listener;
        readonly int _hour, _minute;
        readonly bool _is24Hour;

        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
        {
            _context = context;
            _listener = listener;
            _hour = hourOfDay;
            _minute = minute;
            _is24Hour = is24HourView;
        }

        public new void Show()
        {
            // Unlike Android this is not added to the open dialogs, so IsShowing stays false; an
            // answer TimeSpan cannot parse never calls the listener, which gets a new TimePicker.
            var answer = Device.Ask("time", $"{_hour:00}:{_minute:00} ({(_is24Hour ? "24-hour" : "12-hour")})");
            if (TimeSpan.TryParse(answer, out var time))
                Device.MainThread.Enqueue(() => _listener.OnTimeSet(new Android.Widget.TimePicker(_context), time.Hours, time.Minutes));
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) => Argb = argb;
        public int Argb { get; }
        public static Color Rgb(int red, int green, int blue) => new Color(unchecked((int)0xff000000) | (red << 16) | (green << 8) | blue);
        public static Color LightGray => Rgb(0xd3, 0xd3, 0xd3);
        public static Color Gray => Rgb(0x80, 0x80, 0x80);
        public override string ToString() => "#" + (Argb & 0xffffff).ToString("X6");
    }

    public class Rect
    {
    }

    public class Matrix
    {
    }

    public partial class Bitmap
    {
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);
    }

    /// <summary>Reads the size of a PNG or JPEG file; anything else gives null, as Android does.</summary>
    public static class BitmapFactory
    {
        public static Bitmap DecodeFile(string pathName)
        {
            // GIF, WebP or BMP files give null here, though Android decodes them.
            if (!File.Exists(pathName)) return null;
            var bytes = File.ReadAllBytes(pathName);
            if (bytes.Length > 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
                return Bitmap.CreateBitmap(BigEndian(bytes, 16), BigEndian(bytes, 20), Bitmap.Config.Argb8888);
            for (int i = 2; bytes.Length > 4 && bytes[0] == 0xff && bytes[1] == 0xd8 && i + 9 < bytes.Length;)
            {
                var marker = bytes[i + 1];
                if (marker >= 0xc0 && marker <= 0xc3)
                    return Bitmap.CreateBitmap((bytes[i + 7] << 8) | bytes[i + 8], (bytes[i + 5] << 8) | bytes[i + 6], Bitmap.Config.Argb8888);
                i += 2 + ((bytes[i + 2] << 8) | bytes[i + 3]);
            }
            return null;
        }

        static int BigEndian(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
    }
}

namespace Android.Graphics.Drawables
{
    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Android.Graphics.Color color) => Color = color;
        public Android.Graphics.Color Color { get; }
    }

    /// <summary>The first state set that matches the view's states gives the drawable.</summary>
    public class StateListDrawable : Drawable
    {
        readonly List<(int[] states, Drawable drawable)> _states = new List<(int[], Drawable)>();

        public void AddState(int[] stateSet, Drawable drawable) => _states.Add((stateSet, drawable));

        public Drawable DrawableFor(params int[] viewStates) =>
            _states.First(s => s.states.All(state => state > 0 ? viewStates.Contains(state) : !viewStates.Contains(-state))).drawable;
    }
}

namespace Android.Graphics.Pdf
{
    public enum PdfRenderMode { ForDisplay = 1, ForPrint = 2 }

    /// <summary>The pages of a real PDF file: their count and their sizes in points, from each page's MediaBox.</summary>
    public class PdfRenderer : IDisposable
    {
        readonly List<(int width, int height)> _pages = new List<(int, int)>();

        public PdfRenderer(Android.OS.ParcelFileDescriptor input)
        {
            var text = Encoding.Latin1.GetString(File.ReadAllBytes(input.FilePath));
            if (!text.StartsWith("%PDF-")) throw new Java.IO.IOException("file not in PDF format or corrupted");
            // Pages that inherit their MediaBox or sit in compressed object streams are not found,
            // though Android counts them.
            foreach (Match page in Regex.Matches(text, @"/Type\s*/Page(?!s)[^>]*?/MediaBox\s*\[\s*([\d.]+)\s+([\d.]+)\s+([\d.]+)\s+([\d.]+)\s*\]|/MediaBox\s*\[\s*([\d.]+)\s+([\d.]+)\s+([\d.]+)\s+([\d.]+)\s*\][^>]*?/Type\s*/Page(?!s)", RegexOptions.Singleline))
            {
                var g = page.Groups[1].Success ? 1 : 5;
                double V(int i) => double.Parse(page.Groups[g + i].Value, System.Globalization.CultureInfo.InvariantCulture);
                _pages.Add(((int)(V(2) - V(0)), (int)(V(3) - V(1))));
            }
        }

        public int PageCount => _pages.Count;

        /// <summary>
        /// Android allows one open page at a time and throws otherwise; this does not check.
        /// </summary>
        public Page OpenPage(int index) => new Page(_pages[index].width, _pages[index].height);

        public void Close() { }

        public void Dispose() => Close();

        public class Page : IDisposable
        {
            internal Page(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }
            public int Height { get; }

            public void Render(Android.Graphics.Bitmap destination, Android.Graphics.Rect destClip, Android.Graphics.Matrix transform, PdfRenderMode renderMode)
            {
            }

            public void Close() { }

            public void Dispose() => Close();
        }
    }
}

namespace Java.IO
{
    public partial class File
    {
        public bool Mkdirs()
        {
            // True even for a folder that already existed, where Java returns false.
            Directory.CreateDirectory(AbsolutePath);
            return true;
        }

        public override string ToString() => AbsolutePath;
    }

    public class BufferedInputStream
    {
        readonly Stream _stream;

        public BufferedInputStream(Stream stream, int size) => _stream = new BufferedStream(stream, size);

        public int Read(byte[] buffer)
        {
            var read = _stream.Read(buffer, 0, buffer.Length);
            // A zero-length buffer gives -1 here, where Java gives 0.
            return read == 0 ? -1 : read;
        }

        public void Close() => _stream.Dispose();
    }

    public class FileOutputStream
    {
        readonly FileStream _stream;

        public FileOutputStream(string name) => _stream = System.IO.File.Create(name);

        public Task WriteAsync(byte[] buffer, int offset, int count) => _stream.WriteAsync(buffer, offset, count);

        public void Flush() => _stream.Flush();

        public void Close() => _stream.Dispose();
    }
}

namespace Java.Util
{
    public class UUID
    {
        readonly Guid _guid;

        UUID(Guid guid) => _guid = guid;

        public static UUID RandomUUID() => new UUID(Guid.NewGuid());

        public override string ToString() => _guid.ToString();
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>Content URIs for the app's own files, under the paths the manifest's provider declares.</summary>
    public static class FileProvider
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var provider = Device.Manifest.Descendants("provider").FirstOrDefault(p => (string)p.Attribute(AndroidNs + "authorities") == authority)
                ?? throw new ArgumentException("No FileProvider with authority " + authority);
            var paths = (string)provider.Element("meta-data").Attribute(AndroidNs + "resource");
            var xml = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "xml", paths.Substring(paths.IndexOf('/') + 1) + ".xml"));
            // Only external-path entries are searched; Android also handles files-path, cache-path
            // and the other kinds.
            foreach (var entry in xml.Root.Elements("external-path"))
            {
                var root = Path.GetFullPath(Path.Combine(Device.ExternalStorage, (string)entry.Attribute("path"))).TrimEnd('/') + "/";
                if (file.AbsolutePath.StartsWith(root))
                    return Android.Net.Uri.Parse($"content://{authority}/{entry.Attribute("name").Value}/{Uri.EscapeDataString(file.AbsolutePath.Substring(root.Length))}");
            }
            throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
        }
    }
}
