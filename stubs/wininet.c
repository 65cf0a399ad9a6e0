/*
 * Stand-in for Windows' wininet.dll under Mono (built as libwininet.so next to UpdateApp.exe).
 * It exports only the member that HttpHelper calls, DeleteUrlCacheEntry.
 * There is no WinINet URL cache on this machine, so there is no entry to delete:
 * it returns 0 (FALSE), as WinINet does for a URL it has no entry for.
 */
int DeleteUrlCacheEntry(const char *url)
{
    (void)url;
    return 0;
}
