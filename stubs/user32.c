/*
 * Stand-in for user32.dll's FindWindow and SendMessage, the two calls Installer1 makes, over
 * Xlib on the running X display, where Mono's Windows Forms shows its forms. FindWindow returns
 * the form's client X window (Mono's Handle of the form), the child of the window with that
 * title; SendMessage posts the message to that form as Mono's WinForms takes posted messages.
 */
#include <X11/Xlib.h>
#include <string.h>

/* windows may vanish while they are looked at: an X error must not end the caller */
static int ignore_error(Display *display, XErrorEvent *error)
{
    return 0;
}

static Display *open_display(void)
{
    XSetErrorHandler(ignore_error);
    return XOpenDisplay(NULL);
}

static int has_title(Display *display, Window w, const char *title)
{
    Atom type;
    int format, same = 0;
    unsigned long count, after;
    unsigned char *name = NULL;
    char *plain = NULL;
    if (XGetWindowProperty(display, w, XInternAtom(display, "_NET_WM_NAME", False), 0, 1024, False,
                           XInternAtom(display, "UTF8_STRING", False), &type, &format, &count, &after,
                           &name) == Success && name != NULL)
    {
        same = strcmp((char *)name, title) == 0;
        XFree(name);
        return same;
    }
    if (XFetchName(display, w, &plain) && plain != NULL)
    {
        same = strcmp(plain, title) == 0;
        XFree(plain);
    }
    return same;
}

static Window find(Display *display, Window w, const char *title)
{
    Window root, parent, *children = NULL, found = 0;
    unsigned int count, i;
    if (!XQueryTree(display, w, &root, &parent, &children, &count)) return 0;
    if (has_title(display, w, title)) found = count > 0 ? children[0] : w;
    for (i = 0; found == 0 && i < count; i++)
        found = find(display, children[i], title);
    if (children != NULL) XFree(children);
    return found;
}

void *FindWindow(const char *className, const char *title)
{
    Display *display = open_display();
    Window found = 0;
    if (display == NULL) return NULL;
    if (title != NULL) found = find(display, DefaultRootWindow(display), title);
    XCloseDisplay(display);
    return (void *)found;
}

int SendMessage(void *hwnd, unsigned int msg, int wParam, int lParam)
{
    Display *display = open_display();
    XEvent event;
    if (display == NULL) return 0;
    memset(&event, 0, sizeof event);
    event.xclient.type = ClientMessage;
    event.xclient.window = (Window)hwnd;
    event.xclient.message_type = XInternAtom(display, "_SWF_PostMessageAtom", False);
    event.xclient.format = 32;
    event.xclient.data.l[0] = (long)hwnd;
    event.xclient.data.l[1] = msg;
    event.xclient.data.l[2] = wParam;
    event.xclient.data.l[3] = lParam;
    XSendEvent(display, (Window)hwnd, False, NoEventMask, &event);
    XSync(display, False);
    XCloseDisplay(display);
    return 0;
}
