/*
 * Shows informational balloon tips on a tray icon supplied by the caller.
 */
using System;
using System.Windows.Forms;

namespace ScreenSnapr
{
    public class TrayNotifications
    {
        NotifyIcon m_Icon;

        public TrayNotifications(NotifyIcon icon)
        {
            this.m_Icon = icon;
        }

        public void ShowNotification(string title, string message)
        {
            // A null or empty title or message skips the balloon entirely, so callers can pass an
            // unset message without showing a blank tip.
            if(title == null || message == null || title.Equals(string.Empty) || message.Equals(string.Empty))
            {
                return;
            }

            m_Icon.BalloonTipIcon = ToolTipIcon.Info;
            m_Icon.BalloonTipText = message;
            m_Icon.BalloonTipTitle = title;
            m_Icon.ShowBalloonTip(500);
        }
    }
}
