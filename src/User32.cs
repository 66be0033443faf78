/*
 * Registers a system-wide hotkey through the user32 RegisterHotKey call and turns its
 * notifications into a Pressed event. SystemHotkey owns a hidden native window,
 * DummyWindowWithEvent, that raises ProcessMessage for every message it receives. SystemHotkey
 * filters those messages for its registration id and raises Pressed. The id is recomputed from the
 * type's hash code wherever it is needed, so registering, matching and unregistering all agree.
 * Registering again first removes any earlier registration.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace ScreenSnapr
{
    /// <summary>
    /// Win32 modifier flags, combined with bitwise OR into the fsModifiers argument of
    /// RegisterHotKey.
    /// </summary>
    public enum Modifiers : int
    {
        MOD_ALT = 0x1,
        MOD_CONTROL = 0x2,
        MOD_SHIFT = 0x4,
        MOD_WIN = 0x8
    }

    public class User32
    {
        [DllImport("user32.dll")]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);

        [DllImport("user32.dll")]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

    }

    public delegate void MessageEventHandler(object Sender, ref Message msg);

    public class DummyWindowWithEvent : NativeWindow, IDisposable
    {
        public event MessageEventHandler ProcessMessage;

        public DummyWindowWithEvent()
        {
            CreateParams cp = new CreateParams();
            // Mono cannot create a window without a caption.
            cp.Caption = string.Empty;

            this.HandledPress = false;

            // Creating the handle from plain CreateParams gives a window that is never shown but
            // can still receive the messages the hotkey registration sends to it.
            base.CreateHandle(cp);
        }

        protected override void WndProc(ref Message m)
        {
            if (this.ProcessMessage != null)
            {
                this.ProcessMessage(this, ref m);

                HandledPress = false;

                if (!HandledPress)
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        public void Dispose()
        {
            if (this.Handle != IntPtr.Zero)
            {
                this.DestroyHandle();
            }
        }

        public bool HandledPress { get; set; }

    }

    public class SystemHotkey : System.ComponentModel.Component, IDisposable
    {
        public event EventHandler Pressed;
        private DummyWindowWithEvent m_Window;
        bool m_isReg;

        public SystemHotkey()
            : base()
        {
            m_Window = new DummyWindowWithEvent();
            this.m_isReg = false;

            m_Window.ProcessMessage += new MessageEventHandler(this.MessageEvent);
        }

        public void Dispose()
        {
            if (m_isReg)
                UnregisterHotkey();
        }

        protected void MessageEvent(object sender, ref Message m)
        {
            // Only messages of this number whose WParam equals the id used at registration count
            // as presses of this hotkey.
            if (m.Msg == 0x0312 && m.WParam == (IntPtr)this.GetType().GetHashCode())
            {
                // Fire the event if it isn't null
                if (this.Pressed != null)
                {
                    this.Pressed(this, EventArgs.Empty);
                }

                m_Window.HandledPress = true;
            }
        }

        protected bool UnregisterHotkey()
        {
            return User32.UnregisterHotKey(m_Window.Handle, this.GetType().GetHashCode());
        }

        /// <summary>
        /// Splits a combined Keys value into a bare key and Win32 modifier flags; for Ctrl+Shift+S,
        /// mods becomes MOD_CONTROL (2) and MOD_SHIFT (4), mod sums Keys.Control and Keys.Shift,
        /// and src - mod leaves Keys.S, which is registered with fsModifiers 6.
        /// </summary>
        public bool RegisterHotkey(Keys src)
        {
            // An existing registration is removed first; if that fails, no new registration is
            // attempted and false is returned.
            if(this.m_isReg)
                if(!this.UnregisterHotkey())
                    return false;

            List<int> mods = new List<int>();

            if ((src & Keys.Control) == Keys.Control)
                mods.Add((int)Modifiers.MOD_CONTROL);
            if ((src & Keys.Shift) == Keys.Shift)
                mods.Add((int)Modifiers.MOD_SHIFT);
            if ((src & Keys.Alt) == Keys.Alt)
                mods.Add((int)Modifiers.MOD_ALT);

            int mod = 0;

            foreach (int m in mods)
            {
                if (m == (int)Modifiers.MOD_CONTROL)
                    mod += (int)Keys.Control;
                if (m == (int)Modifiers.MOD_SHIFT)
                    mod += (int)Keys.Shift;
                if (m == (int)Modifiers.MOD_ALT)
                    mod += (int)Keys.Alt;

            }

            return RegisterHotkey(src - mod, mods);
        }

        public bool RegisterHotkey(Keys key, List<int> mod)
        {
            // Use the type's hashcode as the ID
            int id = this.GetType().GetHashCode();

            int c_mod = 0x0000;

            foreach (int m in mod)
                c_mod = c_mod | m;

            // m_isReg records whether the registration succeeded, and Dispose unregisters only
            // when it is true.
            this.m_isReg = User32.RegisterHotKey(m_Window.Handle, id, c_mod, (int)key);

            return m_isReg;
        }

        public enum ModifierKeys : uint
        {
            Alt = 1,
            Control = 2,
            Shift = 4,
            Win = 8
        }
        public bool IsRegistered
        {
            get { return m_isReg; }
        }
    }
}
