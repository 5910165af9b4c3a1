/* Stand-in for VALNEVIKHubbleCore32.dll, the maker's native telemetry engine, which can't be had here.
 * It sends nothing anywhere: every export appends one line, its name and its arguments separated by
 * tabs, to the file named by the HUBBLE_LOG_FILE environment variable, so what the SDK sent can be
 * read back. Strings arrive as UTF-16 (CharSet.Unicode) and are written as UTF-8. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

typedef uint16_t utf16;
static unsigned next_handle = 1;

static void put_utf16(FILE *f, const utf16 *s)
{
    if (!s) { fputs("(null)", f); return; }
    for (; *s; s++) {
        unsigned c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00);
            s++;
        }
        if (c < 0x80) fputc(c, f);
        else if (c < 0x800) { fputc(0xC0 | c >> 6, f); fputc(0x80 | (c & 0x3F), f); }
        else if (c < 0x10000) { fputc(0xE0 | c >> 12, f); fputc(0x80 | (c >> 6 & 0x3F), f); fputc(0x80 | (c & 0x3F), f); }
        else { fputc(0xF0 | c >> 18, f); fputc(0x80 | (c >> 12 & 0x3F), f); fputc(0x80 | (c >> 6 & 0x3F), f); fputc(0x80 | (c & 0x3F), f); }
    }
}

/* types: u = unsigned handle, s = UTF-16 string, i = int, d = double */
static void log_call(const char *name, const char *types, ...)
{
    const char *path = getenv("HUBBLE_LOG_FILE");
    FILE *f;
    va_list ap;
    if (!path || !(f = fopen(path, "a"))) return;
    fputs(name, f);
    va_start(ap, types);
    for (; *types; types++) {
        fputc('\t', f);
        switch (*types) {
        case 'u': fprintf(f, "%u", va_arg(ap, unsigned)); break;
        case 'i': fprintf(f, "%d", va_arg(ap, int)); break;
        case 'd': fprintf(f, "%g", va_arg(ap, double)); break;
        default: put_utf16(f, va_arg(ap, const utf16 *)); break;
        }
    }
    va_end(ap);
    fputc('\n', f);
    fclose(f);
}

unsigned HubbleInitializeW(const utf16 *app, const utf16 *key, const utf16 *env, const utf16 *cache,
    const utf16 *build, const utf16 *display, const utf16 *client, const utf16 *cls, const utf16 *user)
{
    unsigned handle = next_handle++;
    log_call("HubbleInitializeW", "sssssssssu", app, key, env, cache, build, display, client, cls, user, handle);
    return handle;
}

unsigned HubbleFinalizeW(unsigned h) { log_call("HubbleFinalizeW", "u", h); return 0; }

unsigned HubbleTrackW(unsigned h, const utf16 *id, const utf16 *ref)
{ log_call("HubbleTrackW", "uss", h, id, ref); return 0; }

unsigned HubbleTrackMetricW(unsigned h, const utf16 *id, const utf16 *ref, const utf16 *data)
{ log_call("HubbleTrackMetricW", "usss", h, id, ref, data); return 0; }

unsigned HubbleTrackStrMetricW(unsigned h, const utf16 *id, const utf16 *ref, const utf16 *name, const utf16 *value, const utf16 *data)
{ log_call("HubbleTrackStrMetricW", "usssss", h, id, ref, name, value, data); return 0; }

unsigned HubbleTrackBoolMetricW(unsigned h, const utf16 *id, const utf16 *ref, const utf16 *name, int value, const utf16 *data)
{ log_call("HubbleTrackBoolMetricW", "usssis", h, id, ref, name, value, data); return 0; }

unsigned HubbleTrackNumMetricW(unsigned h, const utf16 *id, const utf16 *ref, const utf16 *name, double value, const utf16 *data)
{ log_call("HubbleTrackNumMetricW", "usssds", h, id, ref, name, value, data); return 0; }

unsigned HubbleSetCustomAttributesW(unsigned h, const utf16 *attributes)
{ log_call("HubbleSetCustomAttributesW", "us", h, attributes); return 0; }

unsigned HubbleSetSessionIdW(unsigned h, const utf16 *id) { log_call("HubbleSetSessionIdW", "us", h, id); return 0; }

unsigned HubbleSetIdentityTokenW(unsigned h, const utf16 *token) { log_call("HubbleSetIdentityTokenW", "us", h, token); return 0; }
