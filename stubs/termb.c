/*
 * Stand-in for the 飞瑞 reader's termb/termb.dll (a device): answers from IDREADER_DEVICE=termb
 * and the card file IDREADER_CARD (card.h). InitComm 1 = opened, Authenticate 144 = card found,
 * Read_Content 1 = read.
 */
#include "card.h"

static int opened, placed;

int InitComm(int port)
{
    opened = device_connected("termb");
    return opened ? 1 : 0;
}

int CloseComm(void)
{
    opened = 0;
    return 1;
}

int Authenticate(void)
{
    placed = opened && card_load();
    return placed ? 144 : 128;
}

int Read_Content(int active)
{
    return placed ? 1 : 0;
}

int GetPeopleName(char *str, int len) { copy_field(str, len, card_get("name")); return 1; }
int GetPeopleIDCode(char *str, int len) { copy_field(str, len, card_get("id")); return 1; }
int GetPeopleAddress(char *str, int len) { copy_field(str, len, card_get("address")); return 1; }
int GetPeopleSex(char *str, int len) { copy_field(str, len, card_get("sex")); return 1; }
int GetPeopleNation(char *str, int len) { copy_field(str, len, card_get("nation")); return 1; }
int GetPeopleBirthday(char *str, int len) { copy_field(str, len, card_get("born")); return 1; }
int GetDepartment(char *str, int len) { copy_field(str, len, card_get("office")); return 1; }
int GetStartDate(char *str, int len) { copy_field(str, len, card_get("from")); return 1; }
int GetEndDate(char *str, int len) { copy_field(str, len, card_get("to")); return 1; }

/* copies the photo's bytes, returns their count */
int GetPhotoBMP(unsigned char *str, int len)
{
    size_t n = 0;
    unsigned char *photo = placed ? card_photo(&n) : NULL;
    if (photo == NULL) return 0;
    if (n > (size_t)len) n = len;
    memcpy(str, photo, n);
    free(photo);
    return (int)n;
}
