/*
 * Stand-in for the native library "okFrontPanel.dll" and the USB FPGA boards it drives, neither of
 * which can be had here. Written for this project from the C# declarations alone; used by the
 * tests and the example only, never part of the library's build. Plain C, one file.
 */
#include <string.h>

void okFrontPanelDLL_GetVersion(char *date, char *time)
{
	strcpy(date, __DATE__);
	strcpy(time, __TIME__);
}
