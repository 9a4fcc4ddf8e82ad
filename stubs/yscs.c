/*
 * Stand-in for the 南京亿数 reader's yscs/CardReader.dll (a device): answers from
 * IDREADER_DEVICE=yscs and the card file IDREADER_CARD (card.h). ReadCard returns "0" when the
 * card is read, else the error's text; the other calls return the card's strings.
 */
#include "card.h"

static char *image;

const char *ReadCard(void)
{
    if (!device_connected("yscs")) return "未连接读卡器";
    if (!card_load()) return "未放置身份证";
    free(image);
    image = card_photo_base64();
    return "0";
}

const char *NameL(void) { return card_get("name"); }
const char *SexL(void) { return card_get("sex"); }
const char *NationL(void) { return card_get("nation"); }
const char *BornL(void) { return card_get("born"); }
const char *CardNo(void) { return card_get("id"); }
const char *Police(void) { return card_get("office"); }
const char *Address(void) { return card_get("address"); }
const char *ActivityLFrom(void) { return card_get("from"); }
const char *ActivityLTo(void) { return card_get("to"); }
const char *GetImage(void) { return image != NULL ? image : ""; }
