/* Stand-in for the maker's key store library KeyDataStore.dll / KeyDataStore64.dll. It keeps its
 * rows in the text file KeyDataStore.rows beside the library, one row a line (ASCII). Keys travel
 * as UTF-16 buffers of at most 130 characters; each call returns a one-byte bool. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define MAX_ROWS 16
#define MAX_LENGTH 130

static char rows[MAX_ROWS][MAX_LENGTH];

static void rows_path(char *path, size_t size)
{
    Dl_info info;
    char *slash;
    dladdr((void *)rows_path, &info);
    snprintf(path, size, "%s", info.dli_fname);
    slash = strrchr(path, '/');
    snprintf(slash ? slash + 1 : path, size - (slash ? (size_t)(slash + 1 - path) : 0), "KeyDataStore.rows");
}

static void load(void)
{
    char path[4096];
    FILE *f;
    int i = 0;
    memset(rows, 0, sizeof rows);
    rows_path(path, sizeof path);
    if (!(f = fopen(path, "r"))) return;
    while (i < MAX_ROWS && fgets(rows[i], MAX_LENGTH, f)) {
        rows[i][strcspn(rows[i], "\r\n")] = 0;
        i++;
    }
    fclose(f);
}

static int save(void)
{
    char path[4096];
    FILE *f;
    int i, last = MAX_ROWS - 1;
    rows_path(path, sizeof path);
    if (!(f = fopen(path, "w"))) return 0;
    while (last >= 0 && !rows[last][0]) last--;
    for (i = 0; i <= last; i++) fprintf(f, "%s\n", rows[i]);
    return fclose(f) == 0;
}

uint8_t AddData(const uint16_t *key, int index)
{
    int i;
    if (!key || index < 0 || index >= MAX_ROWS) return 0;
    load();
    for (i = 0; i < MAX_LENGTH - 1 && key[i]; i++) rows[index][i] = key[i] < 0x80 ? (char)key[i] : '?';
    rows[index][i] = 0;
    return (uint8_t)save();
}

uint8_t GetData(int index, uint16_t *key)
{
    int i;
    if (!key || index < 0 || index >= MAX_ROWS) return 0;
    load();
    for (i = 0; rows[index][i]; i++) key[i] = (unsigned char)rows[index][i];
    key[i] = 0;
    return rows[index][0] != 0;
}

uint8_t DeleteData(int index)
{
    if (index < 0 || index >= MAX_ROWS) return 0;
    load();
    rows[index][0] = 0;
    return (uint8_t)save();
}
