/*
 * Stand-in for the 新中新 reader's syn/Syn_IDCardRead.dll (a device): answers from
 * IDREADER_DEVICE=syn and the card file IDREADER_CARD (card.h). Each call returns 0 on success;
 * Syn_ReadMsg fills the struct laid out as SynCardInfo.cs and writes the photo to the file it
 * names in PhotoFileName, beside this library.
 */
#include "card.h"

struct syn_card_info
{
    char Name[32], Sex[6], Nation[20], Born[18], Address[72], IDCardNo[38], GrandDept[32],
        UserLifeBegin[18], UserLifeEnd[18], PhotoFileName[255];
};

static int opened;

int Syn_OpenPort(int port)
{
    opened = device_connected("syn");
    return opened ? 0 : -1;
}

int Syn_ClosePort(void)
{
    opened = 0;
    return 0;
}

int Syn_StartFindIDCard(int port, char *manaInfo, int ifOpen)
{
    return opened && card_load() ? 0 : 128;
}

int Syn_SelectIDCard(int port, char *manaInfo, int ifOpen)
{
    return opened && card_load() ? 0 : 129;
}

int Syn_ReadMsg(int port, int ifOpen, struct syn_card_info *info)
{
    char path[4096];
    if (!opened || !card_load()) return -1;
    memset(info, 0, sizeof *info);
    copy_field(info->Name, sizeof info->Name, card_get("name"));
    copy_field(info->Sex, sizeof info->Sex, card_get("sex"));
    copy_field(info->Nation, sizeof info->Nation, card_get("nation"));
    copy_field(info->Born, sizeof info->Born, card_get("born"));
    copy_field(info->Address, sizeof info->Address, card_get("address"));
    copy_field(info->IDCardNo, sizeof info->IDCardNo, card_get("id"));
    copy_field(info->GrandDept, sizeof info->GrandDept, card_get("office"));
    copy_field(info->UserLifeBegin, sizeof info->UserLifeBegin, card_get("from"));
    copy_field(info->UserLifeEnd, sizeof info->UserLifeEnd, card_get("to"));
    own_file(path, sizeof path, "photo.bmp");
    if (card_write_photo(path)) copy_field(info->PhotoFileName, sizeof info->PhotoFileName, path);
    return 0;
}

int Syn_DelPhotoFile(void)
{
    char path[4096];
    own_file(path, sizeof path, "photo.bmp");
    return remove(path);
}
