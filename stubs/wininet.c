/*
 * Stand-in for the wininet.dll function the launcher calls (InternetGetConnectedState, from
 * Utility.IsConnectedToInternet), built as libwininet.so for Mono.
 */
#include <ifaddrs.h>
#include <net/if.h>
#include <stdint.h>

enum { INTERNET_CONNECTION_LAN = 2, INTERNET_CONNECTION_OFFLINE = 32 };

/* Connected through the LAN when a network interface is up and running. The loopback counts:
 * the stand-in servers the launcher is pointed at listen there. */
int32_t InternetGetConnectedState(uint32_t *flags, int32_t reserved)
{
    struct ifaddrs *list, *i;
    int up = 0;
    (void)reserved;
    if (0 == getifaddrs(&list))
    {
        for (i = list; i && !up; i = i->ifa_next) up = (i->ifa_flags & IFF_UP) && (i->ifa_flags & IFF_RUNNING);
        freeifaddrs(list);
    }
    *flags = up ? INTERNET_CONNECTION_LAN : INTERNET_CONNECTION_OFFLINE;
    return up;
}
