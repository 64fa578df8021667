/* Stand-in for User32.dll (FindWindow, ShowWindow, SendMessage) that TBExec's WinAPIUtil calls,
 * built as libUser32.so. There is no taskbar and there are no window handles here: FindWindow
 * finds none, and the others do nothing. */
void *FindWindow(const char *className, const char *windowName)
{
    return 0;
}

int ShowWindow(void *window, int command)
{
    return 0;
}

int SendMessage(void *window, int message, int wParam, int lParam)
{
    return 0;
}
