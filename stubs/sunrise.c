/*
 * Stand-in for the 森锐 reader's sunrise/CertReaderDll.dll, a device together with its vendor's
 * service (plain: no signature checks). Answers from IDREADER_DEVICE=sunrise and the card file
 * IDREADER_CARD (card.h). CRMAuReadCard writes
 * {"resultContent":{"certificate":"<base64>"},"errorMsg":""} into the caller's buffer: the card
 * as <certificate> XML when CertReader.ini beside this library says systemType=1061, its
 * <callback> (decodeId, serverIP) when it says 1035, space-padded to whole 8-byte blocks and
 * encrypted with 3DES (CBC, IV 0..7, no padding) under the ini's key (48 hex digits).
 */
#include "card.h"

#define OUT_SIZE 49999 /* the buffer the caller hands in */

/* value of key= in the ini text, copied into val */
static void ini_get(const char *ini, const char *key, char *val, size_t cap)
{
    const char *p = strstr(ini, key);
    size_t n = 0;
    val[0] = 0;
    if (p == NULL) return;
    p += strlen(key);
    while (p[n] != 0 && p[n] != '\r' && p[n] != '\n') n++;
    snprintf(val, cap, "%.*s", (int)n, p);
}

static int fail(char *out, const char *msg)
{
    snprintf(out, OUT_SIZE, "{\"resultContent\":{},\"errorMsg\":\"%s\"}", msg);
    return -1;
}

int CRMAuReadCard(char *appId, char *timestamp, char *nonce, char *businessExt, char *signature,
                  char *out)
{
    static const unsigned char iv[8] = {0, 1, 2, 3, 4, 5, 6, 7};
    char path[4096], ini[4096] = "", type[16], hexkey[128], server[256];
    unsigned char key[24], *cipher;
    char *xml, *photo, *text;
    size_t len;
    int i, outlen = 0, fin = 0;
    FILE *f;
    EVP_CIPHER_CTX *ctx;

    if (!device_connected("sunrise")) return fail(out, "读卡器未连接");
    if (!card_load()) return fail(out, "未放置身份证");
    own_file(path, sizeof path, "CertReader.ini");
    f = fopen(path, "rb");
    if (f != NULL)
    {
        ini[fread(ini, 1, sizeof ini - 1, f)] = 0;
        fclose(f);
    }
    ini_get(ini, "systemType=", type, sizeof type);
    ini_get(ini, "key=", hexkey, sizeof hexkey);
    ini_get(ini, "serverIP=", server, sizeof server);
    for (i = 0; i < 24; i++)
        sscanf(hexkey + 2 * i, "%2hhx", &key[i]);

    photo = card_photo_base64();
    len = strlen(photo) + 4096;
    xml = malloc(len);
    if (strcmp(type, "1035") == 0)
        snprintf(xml, len, "<callback><decodeId>%s</decodeId><serverIP>%s</serverIP></callback>",
                 card_get("decodeId"), server);
    else
        snprintf(xml, len, "<certificate><certType>%s</certType><partyName>%s</partyName>"
                 "<certAddress>%s</certAddress><certNumber>%s</certNumber><gender>%s</gender>"
                 "<nation>%s</nation><certOrg>%s</certOrg><bornDay>%s</bornDay><effDate>%s</effDate>"
                 "<expDate>%s</expDate><identityPic>%s</identityPic></certificate>",
                 card_get("certType"), card_get("name"), card_get("address"), card_get("id"),
                 card_gender_code(), card_get("nation"), card_get("office"), card_get("born"),
                 card_get("from"), card_get("to"), photo);
    free(photo);
    len = strlen(xml);
    while (len % 8 != 0) xml[len++] = ' ';

    cipher = malloc(len);
    ctx = EVP_CIPHER_CTX_new();
    EVP_EncryptInit_ex(ctx, EVP_des_ede3_cbc(), NULL, key, iv);
    EVP_CIPHER_CTX_set_padding(ctx, 0);
    EVP_EncryptUpdate(ctx, cipher, &outlen, (unsigned char *)xml, (int)len);
    EVP_EncryptFinal_ex(ctx, cipher + outlen, &fin);
    EVP_CIPHER_CTX_free(ctx);
    text = malloc(4 * (len / 3 + 1) + 1);
    text[EVP_EncodeBlock((unsigned char *)text, cipher, outlen + fin)] = 0;
    snprintf(out, OUT_SIZE, "{\"resultContent\":{\"certificate\":\"%s\"},\"errorMsg\":\"\"}", text);
    free(xml);
    free(cipher);
    free(text);
    return 0;
}
