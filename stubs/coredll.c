/* Stand-in for the device's coredll, the Windows CE core library: the window calls of the
   launcher done on X11, and AlphaBlend done with cairo on libgdiplus's graphics objects. */
#include <stdint.h>
#include <string.h>
#include <X11/Xlib.h>
#include <cairo.h>

/* The head of libgdiplus's graphics object, which Graphics.GetHdc() hands out under Mono. */
typedef struct { int backend; cairo_t *ct; } GdipGraphics;
typedef struct { uint8_t BlendOp, BlendFlags, SourceConstantAlpha, AlphaFormat; } BlendFunction;

/* A call on a window that has gone must not end the caller. */
static int IgnoreError(Display *display, XErrorEvent *error) { return 0; }

static Display *OpenDisplay(void)
{
	static Display *display;
	if (!display && (display = XOpenDisplay(NULL)))
		XSetErrorHandler(IgnoreError);
	return display;
}

static Window FindNamed(Display *display, Window window, const char *name)
{
	Window root, parent, *children = NULL, found = 0;
	unsigned int count, i;
	char *title = NULL;
	if (XFetchName(display, window, &title) && title) {
		found = strcmp(title, name) == 0 ? window : 0;
		XFree(title);
		if (found)
			return found;
	}
	if (!XQueryTree(display, window, &root, &parent, &children, &count))
		return 0;
	for (i = 0; i < count && !found; i++)
		found = FindNamed(display, children[i], name);
	if (children)
		XFree(children);
	return found;
}

intptr_t FindWindow(const char *className, const char *windowName)
{
	Display *display = OpenDisplay();
	return display && windowName ? FindNamed(display, DefaultRootWindow(display), windowName) : 0;
}

int SetForegroundWindow(intptr_t hwnd)
{
	Display *display = OpenDisplay();
	if (display) {
		XRaiseWindow(display, hwnd);
		XSetInputFocus(display, hwnd, RevertToParent, CurrentTime);
		XSync(display, False);
	}
	return 1;
}

int SetWindowPos(intptr_t hwnd, intptr_t hwndInsertAfter, int x, int y, int cx, int cy, int flags)
{
	Display *display = OpenDisplay();
	if (display) {
		XMapRaised(display, hwnd);
		XSync(display, False);
	}
	return 1;
}

/* WM_LBUTTONUP becomes a left-button release on the client area, the window's first child. */
intptr_t SendMessage(intptr_t hwnd, int msg, int wParam, int lParam)
{
	Display *display = OpenDisplay();
	Window root, parent, *children = NULL, child;
	unsigned int count;
	XEvent event;
	if (!display || msg != 0x0202 || !XQueryTree(display, hwnd, &root, &parent, &children, &count))
		return 0;
	memset(&event, 0, sizeof event);
	event.xbutton.type = ButtonRelease;
	event.xbutton.window = count ? children[0] : (Window)hwnd;
	event.xbutton.root = root;
	event.xbutton.x = lParam & 0xFFFF;
	event.xbutton.y = (lParam >> 16) & 0xFFFF;
	XTranslateCoordinates(display, event.xbutton.window, root, event.xbutton.x, event.xbutton.y,
		&event.xbutton.x_root, &event.xbutton.y_root, &child);
	event.xbutton.time = CurrentTime;
	event.xbutton.state = Button1Mask;
	event.xbutton.button = Button1;
	event.xbutton.same_screen = True;
	XSendEvent(display, event.xbutton.window, False, ButtonReleaseMask, &event);
	XSync(display, False);
	if (children)
		XFree(children);
	return 0;
}

/* Paints the source rectangle into the destination one with the constant alpha alone. */
int AlphaBlend(GdipGraphics *hdcDest, int xDest, int yDest, int cxDest, int cyDest,
	GdipGraphics *hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc, BlendFunction blendFunction)
{
	cairo_t *ct = hdcDest->ct;
	cairo_surface_t *source = cairo_get_target(hdcSrc->ct), *opaque;
	cairo_surface_flush(source);
	opaque = cairo_image_surface_create_for_data(cairo_image_surface_get_data(source), CAIRO_FORMAT_RGB24,
		cairo_image_surface_get_width(source), cairo_image_surface_get_height(source),
		cairo_image_surface_get_stride(source));
	cairo_save(ct);
	cairo_identity_matrix(ct);
	cairo_rectangle(ct, xDest, yDest, cxDest, cyDest);
	cairo_clip(ct);
	cairo_translate(ct, xDest, yDest);
	cairo_scale(ct, (double)cxDest / cxSrc, (double)cyDest / cySrc);
	cairo_set_source_surface(ct, opaque, -xSrc, -ySrc);
	cairo_paint_with_alpha(ct, blendFunction.SourceConstantAlpha / 255.0);
	cairo_restore(ct);
	cairo_surface_flush(cairo_get_target(ct));
	cairo_surface_destroy(opaque);
	return 1;
}
