// Stand-in for the Android views built in code (Android.Views.View, Android.Widget.LinearLayout and
// Button). Nothing is drawn: an activity's content view is a tree the driver searches
// (AndroidSystem.Click taps a button by its text).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public event EventHandler Click;

        /// <summary>
        /// Calls the Click handlers; true when there was one.
        /// </summary>
        public bool PerformClick()
        {
            EventHandler click = Click;
            click?.Invoke(this, EventArgs.Empty);
            return click != null;
        }

        internal virtual IEnumerable<View> Children
        {
            get { yield break; }
        }
    }
}

namespace Android.Widget
{
    public class LinearLayout : View
    {
        private readonly List<View> _children = new List<View>();

        public LinearLayout(Context context) : base(context)
        {
        }

        public void AddView(View child)
        {
            _children.Add(child);
        }

        internal override IEnumerable<View> Children
        {
            get { return _children; }
        }
    }

    public class Button : View
    {
        public Button(Context context) : base(context)
        {
        }

        public string Text { get; set; }
    }
}
