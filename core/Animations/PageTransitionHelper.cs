using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Eonevpn.Core.Animations
{
    public static class PageTransitionHelper
    {
        /// <summary>
        /// Puts the page into the host and slides it in from the right, or from the left when
        /// isBackward is set. The task ends with the slide.
        /// </summary>
        public static Task SlideTransitionAsync(ContentControl host, UserControl page, bool isBackward)
        {
            var done = new TaskCompletionSource<bool>();
            var slide = new TranslateTransform(isBackward ? -host.ActualWidth : host.ActualWidth, 0);
            page.RenderTransform = slide;
            host.Content = page;

            var animation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(250))
            {
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut }
            };
            animation.Completed += (_, _) => done.TrySetResult(true);
            slide.BeginAnimation(TranslateTransform.XProperty, animation);
            return done.Task;
        }
    }
}
