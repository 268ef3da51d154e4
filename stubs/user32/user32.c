/*
 * Stand-in for Windows' user32.dll and for the NhUILauncher window, for running the library under
 * Mono where there is no user32. It is not Windows: it holds only the members the library reaches.
 *
 * Top-level windows: the classes listed, ';'-separated and in order, in USER32_WINDOWS; a window's
 * handle is its position + 1. A WM_COPYDATA sent to one of them appends one line
 * "<class> <dwData> <cbData> <payload as lowercase hex>" to the file named by USER32_COPYDATA_LOG,
 * or to standard output when that is unset.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WM_COPYDATA 74

/* COPYDATASTRUCT as Windows lays it out: { ULONG_PTR dwData; DWORD cbData; PVOID lpData; } */
typedef struct
{
    uintptr_t dwData;
    int32_t cbData;
    const unsigned char *lpData;
} COPYDATASTRUCT;

typedef int (*EnumWindowsProc)(intptr_t hWnd, intptr_t lParam);

/* The start of window hWnd's class in USER32_WINDOWS (it ends at ';' or the end), NULL when no such window. */
static const char *find_window(intptr_t hWnd)
{
    const char *entry = getenv("USER32_WINDOWS");

    if (entry == NULL || *entry == '\0' || hWnd < 1)
    {
        return NULL;
    }
    for (intptr_t handle = 1; handle < hWnd; handle++)
    {
        entry = strchr(entry, ';');
        if (entry == NULL)
        {
            return NULL;
        }
        entry++;
    }
    return entry;
}

int EnumWindows(EnumWindowsProc proc, intptr_t lParam)
{
    for (intptr_t hWnd = 1; find_window(hWnd) != NULL; hWnd++)
    {
        if (!proc(hWnd, lParam))
        {
            return 0;
        }
    }
    return 1;
}

int GetClassName(intptr_t hWnd, char *lpClassName, int nMaxCount)
{
    const char *entry = find_window(hWnd);

    if (entry == NULL || nMaxCount < 1)
    {
        return 0;
    }
    int len = (int)strcspn(entry, ";");
    if (len >= nMaxCount)
    {
        len = nMaxCount - 1;
    }
    memcpy(lpClassName, entry, len);
    lpClassName[len] = '\0';
    return len;
}

int SendMessage(intptr_t hWnd, int msg, intptr_t wParam, const COPYDATASTRUCT *lParam)
{
    const char *entry = find_window(hWnd);

    if (msg != WM_COPYDATA || lParam == NULL || entry == NULL)
    {
        return 0;
    }

    const char *path = getenv("USER32_COPYDATA_LOG");
    FILE *out = path != NULL ? fopen(path, "a") : stdout;
    if (out == NULL)
    {
        return 0;
    }
    fprintf(out, "%.*s %lu %d", (int)strcspn(entry, ";"), entry, (unsigned long)lParam->dwData, lParam->cbData);
    if (lParam->cbData > 0)
    {
        fputc(' ', out);
    }
    for (int i = 0; i < lParam->cbData; i++)
    {
        fprintf(out, "%02x", lParam->lpData[i]);
    }
    fputc('\n', out);
    if (out == stdout)
    {
        fflush(out);
    }
    else
    {
        fclose(out);
    }
    return 1;
}
