/* Stand-in for user32's AnimateWindow, which is missing off Windows: it animates nothing and
   returns success; Windows Forms shows and closes the window as it does anyway. */
int AnimateWindow(void *hwnd, int time, int flags)
{
    return 1;
}
