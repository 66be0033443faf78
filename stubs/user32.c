/* Stand-in for Windows' user32.dll hotkey calls (see User32.cs): RegisterHotKey grabs the key
   combination on the X root window; a press posts WM_HOTKEY to hWnd as Mono's X11 driver expects. */
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>

#define MAX_KEYS 64
typedef struct { intptr_t hwnd; int id, keycode, vk; unsigned mods, state; } hotkey;

static Display *dpy;
static hotkey keys[MAX_KEYS];
static int count, failed;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static const unsigned locks[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };

static int on_error(Display *d, XErrorEvent *e) { failed = 1; return 0; }

static void post(hotkey *k)
{
	XEvent ev = { 0 };
	ev.xclient.type = ClientMessage;
	ev.xclient.window = k->hwnd;
	ev.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
	ev.xclient.format = 32;
	ev.xclient.data.l[0] = k->hwnd;
	ev.xclient.data.l[1] = 0x0312;
	ev.xclient.data.l[2] = k->id;
	ev.xclient.data.l[3] = (k->vk << 16) | k->mods;
	XSendEvent(dpy, k->hwnd, False, 0, &ev);
	XFlush(dpy);
}

static void *listen_keys(void *arg)
{
	struct pollfd fd = { ConnectionNumber(dpy), POLLIN, 0 };
	for (;;) {
		poll(&fd, 1, 100);
		pthread_mutex_lock(&lock);
		while (XPending(dpy)) {
			XEvent ev;
			XNextEvent(dpy, &ev);
			unsigned state = ev.xkey.state & (ControlMask | ShiftMask | Mod1Mask | Mod4Mask);
			for (int i = 0; ev.type == KeyPress && i < count; i++)
				if (keys[i].keycode == ev.xkey.keycode && keys[i].state == state)
					post(&keys[i]);
		}
		pthread_mutex_unlock(&lock);
	}
	return 0;
}

static void grab(hotkey *k, int on)
{
	for (int i = 0; i < 4; i++)
		if (on)
			XGrabKey(dpy, k->keycode, k->state | locks[i], DefaultRootWindow(dpy), False, GrabModeAsync, GrabModeAsync);
		else
			XUngrabKey(dpy, k->keycode, k->state | locks[i], DefaultRootWindow(dpy));
}

int RegisterHotKey(intptr_t hwnd, int id, int mods, int vk)
{
	pthread_t thread;
	if (!dpy) {
		XInitThreads();
		if (!(dpy = XOpenDisplay(0)))
			return 0;
		pthread_create(&thread, 0, listen_keys, 0);
	}
	/* Letters and digits share their codes with keysyms; F1 to F24 start at 0x70. */
	KeySym sym = vk >= 'A' && vk <= 'Z' ? vk + 32 : vk >= 0x70 && vk <= 0x87 ? XK_F1 + vk - 0x70 : vk;
	hotkey k = { hwnd, id, XKeysymToKeycode(dpy, sym), vk, mods & 15,
		(mods & 1 ? Mod1Mask : 0) | (mods & 2 ? ControlMask : 0) | (mods & 4 ? ShiftMask : 0) | (mods & 8 ? Mod4Mask : 0) };
	int ok = k.keycode != 0 && count < MAX_KEYS;
	pthread_mutex_lock(&lock);
	for (int i = 0; ok && i < count; i++)
		ok = keys[i].keycode != k.keycode || keys[i].state != k.state;
	if (ok) {
		XErrorHandler old = XSetErrorHandler(on_error);
		failed = 0;
		grab(&k, 1);
		XSync(dpy, False);
		if (failed) {
			grab(&k, 0);
			XSync(dpy, False);
		}
		XSetErrorHandler(old);
		ok = !failed;
		if (ok)
			keys[count++] = k;
	}
	pthread_mutex_unlock(&lock);
	return ok;
}

int UnregisterHotKey(intptr_t hwnd, int id)
{
	int found = 0;
	pthread_mutex_lock(&lock);
	for (int i = 0; i < count; i++)
		if (keys[i].hwnd == hwnd && keys[i].id == id) {
			grab(&keys[i], 0);
			XFlush(dpy);
			keys[i--] = keys[--count];
			found = 1;
		}
	pthread_mutex_unlock(&lock);
	return found;
}
