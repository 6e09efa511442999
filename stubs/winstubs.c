/*
 * Stand-in for three Windows calls that 002_VelriNor makes and that no Linux library does on the
 * UTF-16 text it passes: msvcrt's _vsnwprintf, kernel32's FormatMessageW and user32's
 * MessageBoxW. Built 32-bit (gcc -m32 -shared) into libwinstubs.so by test.sh; VelriNor.dll.config
 * maps the three calls to it.
 */
#include <stdint.h>
#include <stdio.h>

typedef uint16_t wchar16;

/* A bounded UTF-16 output: characters past count are counted but not written. */
struct output {
    wchar16 *buffer;
    uint32_t count;
    uint32_t length;
};

static void put(struct output *out, wchar16 c)
{
    if (out->length < out->count)
        out->buffer[out->length] = c;
    out->length++;
}

static void put_number(struct output *out, uint32_t value, uint32_t base)
{
    char digits[32];
    int n = 0;
    do {
        digits[n++] = "0123456789abcdef"[value % base];
        value /= base;
    } while (value != 0);
    while (n > 0)
        put(out, (wchar16)digits[--n]);
}

/*
 * Formats UTF-16 text from a 32-bit va_list: the 4-byte arguments one after another. Knows %s (a
 * UTF-16 string), %d, %u, %x, %c and %%. Writes at most count characters and returns how many; the
 * text is terminated when there is room. Text that does not fit gives -1 and no terminator.
 */
int _vsnwprintf(wchar16 *buffer, uint32_t count, const wchar16 *format, const uint32_t *args)
{
    struct output out = { buffer, count, 0 };
    for (; *format != 0; format++) {
        if (*format != '%') {
            put(&out, *format);
            continue;
        }
        switch (*++format) {
        case 's':
            for (const wchar16 *s = (const wchar16 *)(uintptr_t)*args++; *s != 0; s++)
                put(&out, *s);
            break;
        case 'd':
            if ((int32_t)*args < 0) {
                put(&out, '-');
                put_number(&out, 0u - *args++, 10);
            } else {
                put_number(&out, *args++, 10);
            }
            break;
        case 'u':
            put_number(&out, *args++, 10);
            break;
        case 'x':
            put_number(&out, *args++, 16);
            break;
        case 'c':
            put(&out, (wchar16)*args++);
            break;
        case '%':
            put(&out, '%');
            break;
        default:
            return -1;
        }
    }
    if (out.length > count)
        return -1;
    if (out.length < count)
        buffer[out.length] = 0;
    return (int)out.length;
}

/* Writes a text that names the message id when it fits in nSize, terminator included; else 0. */
__attribute__((stdcall)) uint32_t FormatMessageW(uint32_t dwFlags, const void *lpSource, uint32_t dwMessageId,
    uint32_t dwLanguageId, wchar16 *lpBuffer, uint32_t nSize, void *Arguments)
{
    char text[32];
    int length = snprintf(text, sizeof text, "Message 0x%08x", dwMessageId);
    if ((uint32_t)length >= nSize)
        return 0;
    for (int i = 0; i <= length; i++)
        lpBuffer[i] = (wchar16)text[i];
    return (uint32_t)length;
}

static void write_utf16(const wchar16 *text)
{
    for (; *text != 0; text++) {
        if (*text < 0x80) {
            fputc(*text, stderr);
        } else if (*text < 0x800) {
            fputc(0xc0 | *text >> 6, stderr);
            fputc(0x80 | (*text & 0x3f), stderr);
        } else {
            fputc(0xe0 | *text >> 12, stderr);
            fputc(0x80 | (*text >> 6 & 0x3f), stderr);
            fputc(0x80 | (*text & 0x3f), stderr);
        }
    }
}

/* Writes the caption and the text to standard error and answers OK (1). */
__attribute__((stdcall)) int MessageBoxW(void *hWnd, const wchar16 *lpText, const wchar16 *lpCaption, uint32_t uType)
{
    write_utf16(lpCaption);
    fputs(": ", stderr);
    write_utf16(lpText);
    fputc('\n', stderr);
    return 1;
}
