/*
 * Stand-in for kernel32's SetLocalTime, which is Windows only. Mono loads it through the dllmap in
 * BRINELIA.dll.config. It checks the time as the Windows call does, but never changes the clock:
 * it prints the time it was given and answers TRUE, or answers FALSE for a time that does not exist.
 */
#include <stdio.h>

typedef struct
{
    unsigned short wYear;
    unsigned short wMonth;
    unsigned short wDayOfWeek;
    unsigned short wDay;
    unsigned short wHour;
    unsigned short wMinute;
    unsigned short wSecond;
    unsigned short wMilliseconds;
} SYSTEMTIME;

static int Days_In_Month(int _nYear, int _nMonth)
{
    static const int arrDays[12] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    int bLeap = (_nYear % 4 == 0 && _nYear % 100 != 0) || _nYear % 400 == 0;

    return arrDays[_nMonth - 1] + (_nMonth == 2 && bLeap);
}

int SetLocalTime(const SYSTEMTIME *_pTime)
{
    if (_pTime->wYear < 1601 || _pTime->wYear > 30827 || _pTime->wMonth < 1 || _pTime->wMonth > 12
        || _pTime->wDay < 1 || _pTime->wDay > Days_In_Month(_pTime->wYear, _pTime->wMonth)
        || _pTime->wHour > 23 || _pTime->wMinute > 59 || _pTime->wSecond > 59 || _pTime->wMilliseconds > 999)
    {
        return 0;
    }

    printf("SetLocalTime stand-in: %04u-%02u-%02u %02u:%02u:%02u\n", _pTime->wYear, _pTime->wMonth,
        _pTime->wDay, _pTime->wHour, _pTime->wMinute, _pTime->wSecond);
    fflush(stdout);

    return 1;
}
