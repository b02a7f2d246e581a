/*
 * Stand-in for the user32.dll functions the launcher calls (its form, Win32, Utils, Program and
 * GameController), built as libuser32.so for Mono. Mono's WinForms owns the windows here and this
 * library cannot reach them: it enumerates no windows, sends and posts no messages, and cannot
 * raise or restore one. Only MapVirtualKey has real work, for the US keyboard layout.
 */
#include <stdint.h>

typedef int32_t (*EnumWindowsProc)(int32_t hwnd, int32_t lParam);

/* No windows are known to this library, so the callback is never called. */
int32_t EnumWindows(EnumWindowsProc callback, int32_t lParam)
{
    (void)callback;
    (void)lParam;
    return 1;
}

void GetWindowText(int32_t hWnd, uint16_t *text, int32_t maxCount)
{
    (void)hWnd;
    if (text && maxCount > 0) text[0] = 0;
}

void *PostMessage(void *hWnd, int32_t msg, int32_t wParam, int32_t lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

/* SendMessage is declared twice (lParam an int or a COPYDATASTRUCT pointer); both land here. */
void *SendMessage(void *hWnd, int32_t msg, int32_t wParam, void *lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

int32_t ShowWindow(void *hWnd, int32_t showParameter)
{
    (void)hWnd; (void)showParameter;
    return 0;
}

int32_t SetForegroundWindow(void *hWnd)
{
    (void)hWnd;
    return 0;
}

void *GetForegroundWindow(void)
{
    return 0;
}

int32_t SetProp(void *hWnd, const uint16_t *name, int32_t data)
{
    (void)hWnd; (void)name; (void)data;
    return 0;
}

/* The mouse is never captured through this library, so there is nothing to release. */
int32_t ReleaseCapture(void)
{
    return 1;
}

/* MAPVK_VK_TO_CHAR (2): the unshifted character of a virtual key, 0 when it has none. */
uint32_t MapVirtualKey(uint32_t code, uint32_t mapType)
{
    static const char kOem[][2] = { { 0xBA, ';' }, { 0xBB, '=' }, { 0xBC, ',' }, { 0xBD, '-' }, { 0xBE, '.' },
                                    { 0xBF, '/' }, { 0xC0, '`' }, { 0xDB, '[' }, { 0xDC, '\\' }, { 0xDD, ']' }, { 0xDE, '\'' } };
    if (2 != mapType) return 0;
    if (8 == code || 9 == code || 13 == code || 27 == code || 32 == code) return code;
    if ((code >= '0' && code <= '9') || (code >= 'A' && code <= 'Z')) return code;
    if (code >= 0x60 && code <= 0x69) return '0' + code - 0x60;
    if (code >= 0x6A && code <= 0x6F && 0x6C != code) return "*+ -./"[code - 0x6A];
    for (unsigned i = 0; i < sizeof kOem / sizeof kOem[0]; i++)
        if ((unsigned char)kOem[i][0] == code) return (uint32_t)kOem[i][1];
    return 0;
}
