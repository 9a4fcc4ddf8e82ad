/*
 * Stand-in helpers shared by the reader stand-ins (the readers are devices, their vendors'
 * DLLs Windows binaries). IDREADER_DEVICE names the connected reader; IDREADER_CARD names a
 * UTF-8 text file of key=value lines for the card placed on it (no file: no card). Keys: name,
 * sex, nation, born, address, id, office, from, to, photo (an image file, relative to the card
 * file's folder), and certType and decodeId where a reader hands them out.
 */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <dlfcn.h>
#include <libgen.h>
#include <openssl/evp.h>

static char card_text[65536];
static char *card_keys[32], *card_vals[32];
static int card_count;

/* 1 when the reader named is the one connected */
static int device_connected(const char *name)
{
    const char *dev = getenv("IDREADER_DEVICE");
    return dev != NULL && strcmp(dev, name) == 0;
}

/* reads the card file; 0 when no card is placed */
static int card_load(void)
{
    const char *path = getenv("IDREADER_CARD");
    FILE *f = path != NULL ? fopen(path, "rb") : NULL;
    char *line, *save;
    size_t n;
    card_count = 0;
    if (f == NULL) return 0;
    n = fread(card_text, 1, sizeof card_text - 1, f);
    fclose(f);
    card_text[n] = 0;
    for (line = strtok_r(card_text, "\r\n", &save); line != NULL && card_count < 32; line = strtok_r(NULL, "\r\n", &save))
    {
        char *eq = strchr(line, '=');
        if (eq == NULL) continue;
        *eq = 0;
        card_keys[card_count] = line;
        card_vals[card_count++] = eq + 1;
    }
    return 1;
}

static const char *card_get(const char *key)
{
    int i;
    for (i = 0; i < card_count; i++)
        if (strcmp(card_keys[i], key) == 0) return card_vals[i];
    return "";
}

/* "1" for 男, "2" for 女: the gender code on the card */
static const char *card_gender_code(void)
{
    return strcmp(card_get("sex"), "男") == 0 ? "1" : "2";
}

/* the photo's bytes (malloc'd), NULL when there is none */
static unsigned char *card_photo(size_t *len)
{
    char path[4096], dir[4096];
    const char *photo = card_get("photo");
    unsigned char *data;
    long size;
    FILE *f;
    if (photo[0] == '/')
        snprintf(path, sizeof path, "%s", photo);
    else
    {
        snprintf(dir, sizeof dir, "%s", getenv("IDREADER_CARD"));
        snprintf(path, sizeof path, "%s/%s", dirname(dir), photo);
    }
    f = fopen(path, "rb");
    if (f == NULL) return NULL;
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    fseek(f, 0, SEEK_SET);
    data = malloc(size > 0 ? size : 1);
    *len = fread(data, 1, size, f);
    fclose(f);
    return data;
}

/* the photo in base64 (malloc'd, "" when there is none) */
static char *card_photo_base64(void)
{
    size_t len = 0;
    unsigned char *photo = card_photo(&len);
    char *text = malloc(4 * (len / 3 + 1) + 1);
    text[EVP_EncodeBlock((unsigned char *)text, photo, (int)len)] = 0;
    free(photo);
    return text;
}

/* writes the photo to path; 0 when there is none */
static int card_write_photo(const char *path)
{
    size_t len = 0;
    unsigned char *photo = card_photo(&len);
    FILE *f = photo != NULL ? fopen(path, "wb") : NULL;
    if (f != NULL)
    {
        fwrite(photo, 1, len, f);
        fclose(f);
    }
    free(photo);
    return f != NULL;
}

/* copies a field into a caller's buffer of cap bytes, cut at a whole UTF-8 character,
   NUL-terminated where there is room */
static void copy_field(char *dst, int cap, const char *src)
{
    int n = (int)strlen(src);
    if (n > cap) n = cap;
    while (n > 0 && n < (int)strlen(src) && (src[n] & 0xC0) == 0x80) n--;
    memcpy(dst, src, n);
    if (n < cap) dst[n] = 0;
}

/* the path of a file beside this stand-in library */
static void own_file(char *buf, size_t cap, const char *name)
{
    Dl_info info;
    const char *slash;
    dladdr((void *)own_file, &info);
    slash = strrchr(info.dli_fname, '/');
    if (slash != NULL)
        snprintf(buf, cap, "%.*s/%s", (int)(slash - info.dli_fname), info.dli_fname, name);
    else
        snprintf(buf, cap, "%s", name);
}
