/*
 * Stand-in for the 银安 reader's yadr/termb.dll (a device): answers from IDREADER_DEVICE=yadr
 * and the card file IDREADER_CARD (card.h). InitComm 0 = opened on 2101, 2401 or 2201,
 * Authenticate 0 = card found, Read_Content 0 = read, the photo written to zp.bmp in the current
 * folder; the Get calls return the card's strings.
 */
#include "card.h"

static int opened, placed;

int InitComm(int port)
{
    opened = device_connected("yadr") && (port == 2101 || port == 2401 || port == 2201);
    return opened ? 0 : -1;
}

int CloseComm(void)
{
    opened = 0;
    return 0;
}

int Authenticate(void)
{
    placed = opened && card_load();
    return placed ? 0 : -1;
}

int Read_Content(int active)
{
    if (!placed) return -1;
    card_write_photo("zp.bmp");
    return 0;
}

const char *GetName(void) { return card_get("name"); }
const char *GetIDNo(void) { return card_get("id"); }
const char *GetAddress(void) { return card_get("address"); }
const char *GetSex(void) { return card_get("sex"); }
const char *GetNation(void) { return card_get("nation"); }
const char *GetBornDate(void) { return card_get("born"); }
const char *GetSignGov(void) { return card_get("office"); }
const char *GetStartDate(void) { return card_get("from"); }
const char *GetEndDate(void) { return card_get("to"); }
