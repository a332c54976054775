// Stand-in for the ToastNotifications package, which no registry here serves: only the members
// the program uses. A message is shown in a small window at the given corner of the parent window
// and closed after its lifetime; at most the given count are open at once.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace ToastNotifications
{
    public class Notifier : IDisposable
    {
        private readonly NotifierConfiguration configuration = new NotifierConfiguration();
        private readonly List<Window> open = new List<Window>();

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            configureAction(configuration);
        }

        internal void Show(string message)
        {
            configuration.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (open.Count >= configuration.LifetimeSupervisor.MaximumNotificationCount.Count)
                {
                    open[0].Close();
                }
                var toast = new Window
                {
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    ShowInTaskbar = false,
                    Topmost = true,
                    ShowActivated = false,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    Content = new TextBlock { Text = message, Margin = new Thickness(10) }
                };
                toast.Closed += (s, e) => open.Remove(toast);
                open.Add(toast);
                toast.Show();
                configuration.PositionProvider.Place(toast, open.Count - 1);
                var timer = new DispatcherTimer { Interval = configuration.LifetimeSupervisor.NotificationLifetime };
                timer.Tick += (s, e) => { timer.Stop(); toast.Close(); };
                timer.Start();
            }));
        }

        public void Dispose()
        {
            configuration.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (Window toast in open.ToArray())
                {
                    toast.Close();
                }
            }));
        }
    }
}

namespace ToastNotifications.Core
{
    public class NotifierConfiguration
    {
        public WindowPositionProvider PositionProvider { get; set; }
        public TimeAndCountBasedLifetimeSupervisor LifetimeSupervisor { get; set; }
        public Dispatcher Dispatcher { get; set; }
    }
}

namespace ToastNotifications.Position
{
    public enum Corner
    {
        TopRight
    }

    public class WindowPositionProvider
    {
        private readonly Window parentWindow;
        private readonly double offsetX;
        private readonly double offsetY;

        /// <summary>
        /// The corner argument is ignored in this stub, which always places toasts at the parent's
        /// top right. ToastNotifications, by contrast, places them at the given corner.
        /// </summary>
        public WindowPositionProvider(Window parentWindow, Corner corner, double offsetX, double offsetY)
        {
            this.parentWindow = parentWindow;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
        }

        /// <summary>
        /// Puts the index-th open toast below the ones before it, at the parent's top right corner.
        /// </summary>
        internal void Place(Window toast, int index)
        {
            if (parentWindow == null)
            {
                return;
            }
            toast.Left = parentWindow.Left + parentWindow.ActualWidth - toast.ActualWidth - offsetX;
            toast.Top = parentWindow.Top + offsetY + index * toast.ActualHeight;
        }
    }
}

namespace ToastNotifications.Lifetime
{
    public class MaximumNotificationCount
    {
        internal int Count { get; private set; }

        public static MaximumNotificationCount FromCount(int count)
        {
            return new MaximumNotificationCount { Count = count };
        }
    }

    public class TimeAndCountBasedLifetimeSupervisor
    {
        internal TimeSpan NotificationLifetime { get; private set; }
        internal MaximumNotificationCount MaximumNotificationCount { get; private set; }

        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            NotificationLifetime = notificationLifetime;
            MaximumNotificationCount = maximumNotificationCount;
        }
    }
}

namespace ToastNotifications.Messages
{
    public static class NotifierExtensions
    {
        /// <summary>
        /// This stub shows the message as plain text in a bare window. In ToastNotifications,
        /// ShowSuccess displays a success-styled notification.
        /// </summary>
        public static void ShowSuccess(this Notifier notifier, string message)
        {
            notifier.Show(message);
        }
    }
}
