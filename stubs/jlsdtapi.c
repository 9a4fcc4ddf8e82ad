/*
 * Stand-in for the 精伦 reader's jlsdtapi/sdtapi.dll (a device): answers from
 * IDREADER_DEVICE=jlsdtapi and the card file IDREADER_CARD (card.h). InitComm 1 = opened,
 * ReadBaseInfos > 0 = read, the photo written to photo.bmp beside this library.
 */
#include "card.h"

static int opened;

int InitComm(int port)
{
    opened = device_connected("jlsdtapi");
    return opened ? 1 : 0;
}

int CloseComm(void)
{
    opened = 0;
    return 0;
}

int Authenticate(void)
{
    return opened && card_load() ? 1 : 0;
}

int ReadBaseInfos(char *name, char *sex, char *nation, char *born, char *code, char *address,
                  char *agency, char *start, char *end)
{
    char path[4096];
    if (!opened || !card_load()) return 0;
    copy_field(name, 31, card_get("name"));
    copy_field(sex, 3, card_get("sex"));
    copy_field(nation, 10, card_get("nation"));
    copy_field(born, 9, card_get("born"));
    copy_field(code, 19, card_get("id"));
    copy_field(address, 71, card_get("address"));
    copy_field(agency, 31, card_get("office"));
    copy_field(start, 9, card_get("from"));
    copy_field(end, 9, card_get("to"));
    own_file(path, sizeof path, "photo.bmp");
    card_write_photo(path);
    return 1;
}
