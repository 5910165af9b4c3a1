/* Stand-in for the Windows wininet.dll call InternetGetConnectedState: connected when a network
 * interface other than loopback is up and running with an address. */
#include <ifaddrs.h>
#include <net/if.h>
#include <stddef.h>

#define INTERNET_CONNECTION_LAN 0x02

int InternetGetConnectedState(int *flags, int reserved)
{
    struct ifaddrs *list, *entry;
    int connected = 0;
    (void)reserved;
    if (getifaddrs(&list) != 0) {
        if (flags) *flags = 0;
        return 0;
    }
    for (entry = list; entry; entry = entry->ifa_next) {
        if (entry->ifa_addr && (entry->ifa_flags & IFF_UP) && (entry->ifa_flags & IFF_RUNNING)
            && !(entry->ifa_flags & IFF_LOOPBACK))
            connected = 1;
    }
    freeifaddrs(list);
    if (flags) *flags = connected ? INTERNET_CONNECTION_LAN : 0;
    return connected;
}
