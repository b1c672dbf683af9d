/* Stand-in for the Windows cursor warp, user32.dll's SetCursorPos, that Player calls. There is no
   OS cursor here: the mouse position is what the start's input says, so the warp only answers
   success. The build makes it into libuser32.dll.so, the name .NET looks for "user32.dll" under. */
int SetCursorPos(int x, int y)
{
    return 1;
}
