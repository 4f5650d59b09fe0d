/* Stand-in for Windows' user32.dll (the window manager): GetWindowDC and ReleaseDC, which
 * AlririoTextBox calls to paint its border. Under Mono a window handle is the X11 window id, so
 * the "DC" is a libgdiplus graphics on that window (Graphics.FromHdc accepts it). */
typedef struct _XDisplay Display;
typedef void GpGraphics;
extern Display *XOpenDisplay(const char *name);
extern int XFlush(Display *dpy);
extern int GdipCreateFromXDrawable_linux(unsigned long d, Display *dpy, GpGraphics **g);
extern int GdipDeleteGraphics(GpGraphics *g);

static Display *dpy;

void *GetWindowDC(void *hwnd)
{
	GpGraphics *g = 0;
	if (!dpy)
		dpy = XOpenDisplay(0);
	if (!dpy || GdipCreateFromXDrawable_linux((unsigned long)hwnd, dpy, &g) != 0)
		return 0;
	return g;
}

int ReleaseDC(void *hwnd, void *hdc)
{
	if (!hdc)
		return 0;
	GdipDeleteGraphics(hdc);
	XFlush(dpy);
	return 1;
}
