/* Stand-in for OtmUpdate.exe, the station's updater (another program of the station, not this
   library's). It does nothing but wait until it is killed, so that OtmUpdateKontrol has a
   running process named OtmUpdate to find and kill. */
#include <unistd.h>

int main(void)
{
    for (;;)
        pause();
    return 0;
}
