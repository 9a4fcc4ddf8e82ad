/*
 * Stand-in for the Senter reader's IDCardReaderSenter.dll (a device): answers from
 * IDREADER_DEVICE=senter and the card file IDREADER_CARD (card.h). GetIDCardInfo fills the
 * struct laid out as senterIdInfo.cs (Pack 1, 19546 bytes), strings in UTF-16LE, and returns 0,
 * 1 when there is no reader, 4 when there is no card.
 */
#include "card.h"

struct senter_id_info
{
    char Name[64], Sex[8], Nation[24], Birthday[36], Address[144], IDCardNo[72], GrantDept[128],
        ValidBegin[36], ValidEnd[36], EName[260], CertType[8], CardVer[12], PassNo[40],
        IssueTimes[12], AppendMsg[144], GenderCode[8], NationCode[8], GrantDeptCode[12],
        PhotoFileName[510], CardInfo[256], FingerInfo[1024], SAMID[256], DN[64], imgBase64[0x4000];
};

/* writes UTF-8 src into dst as UTF-16LE, within cap bytes */
static void put_utf16(char *dst, int cap, const char *src)
{
    const unsigned char *s = (const unsigned char *)src;
    int n = 0;
    memset(dst, 0, cap);
    while (*s != 0 && n + 2 <= cap)
    {
        unsigned int c = *s++;
        if (c >= 0xE0) { c = (c & 0x0F) << 12 | (s[0] & 0x3F) << 6 | (s[1] & 0x3F); s += 2; }
        else if (c >= 0xC0) { c = (c & 0x1F) << 6 | (s[0] & 0x3F); s += 1; }
        dst[n++] = c & 0xFF;
        dst[n++] = c >> 8;
    }
}

int GetIDCardInfo(struct senter_id_info *info)
{
    char *photo;
    if (!device_connected("senter")) return 1;
    if (!card_load()) return 4;
    memset(info, 0, sizeof *info);
    put_utf16(info->Name, sizeof info->Name, card_get("name"));
    put_utf16(info->Sex, sizeof info->Sex, card_get("sex"));
    put_utf16(info->Nation, sizeof info->Nation, card_get("nation"));
    put_utf16(info->Birthday, sizeof info->Birthday, card_get("born"));
    put_utf16(info->Address, sizeof info->Address, card_get("address"));
    put_utf16(info->IDCardNo, sizeof info->IDCardNo, card_get("id"));
    put_utf16(info->GrantDept, sizeof info->GrantDept, card_get("office"));
    put_utf16(info->ValidBegin, sizeof info->ValidBegin, card_get("from"));
    put_utf16(info->ValidEnd, sizeof info->ValidEnd, card_get("to"));
    put_utf16(info->CertType, sizeof info->CertType, card_get("certType"));
    put_utf16(info->GenderCode, sizeof info->GenderCode, card_gender_code());
    photo = card_photo_base64();
    put_utf16(info->imgBase64, sizeof info->imgBase64, photo);
    free(photo);
    return 0;
}
