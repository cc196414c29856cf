/* Stand-in for Microchip's mpusbapi driver library, for running and testing USBBL without a USB
 * device. Behind it is a simulated PIC18F4550 in its USB bootloader: flash 32 KB, ID 8 bytes,
 * config 14 bytes and EEPROM 256 bytes, all 0xFF at start, answering the bootloader's packets
 * [command][length][address low][address high][address upper][data...] from that memory.
 * PIC_STUB_MODE, read at each call, says what is plugged in: "boot" (the default), "user" or
 * "none". RESET sets it to "user", as the real PIC then runs its own program.
 * Built into libmpusbapi.so, which Mono loads for "mpusbapi.dll". */
#include <stdlib.h>
#include <string.h>

typedef unsigned int DWORD;

#define INVALID_HANDLE_VALUE ((void *)-1)
#define VID_PID_BOOT "vid_04d8&pid_000b"
#define VID_PID_NORM "vid_04d8&pid_000c"

enum { READ_FLASH = 0x01, WRITE_FLASH, ERASE_FLASH, READ_EEDATA, WRITE_EEDATA, READ_CONFIG, WRITE_CONFIG,
       RESET = 0xFF };
#define HEADER 5
#define ROW 64

static unsigned char flash[0x8000], idlocs[8], config[14], eeprom[256];
static unsigned char answer[64];
static DWORD answer_length;
/* The two pipes of endpoint 1: out (dir 0) and in (dir 1). */
static int pipes[2];

__attribute__((constructor)) static void power_on(void)
{
    memset(flash, 0xFF, sizeof flash);
    memset(idlocs, 0xFF, sizeof idlocs);
    memset(config, 0xFF, sizeof config);
    memset(eeprom, 0xFF, sizeof eeprom);
}

/* The vid_pid of the device that is plugged in, or "" for none. */
static const char *present(void)
{
    const char *mode = getenv("PIC_STUB_MODE");
    if (mode == NULL || strcmp(mode, "boot") == 0) return VID_PID_BOOT;
    if (strcmp(mode, "user") == 0) return VID_PID_NORM;
    return "";
}

static int booted(void *handle, int dir)
{
    return handle == &pipes[dir] && strcmp(present(), VID_PID_BOOT) == 0;
}

/* The memory that a command's bytes fall in, or NULL when any of them falls outside it. */
static unsigned char *memory(unsigned char command, DWORD address, DWORD length)
{
    switch (command)
    {
    case READ_FLASH: case WRITE_FLASH:
        if (address + length <= sizeof flash) return flash + address;
        if (address >= 0x200000 && address + length <= 0x200000 + sizeof idlocs) return idlocs + address - 0x200000;
        return NULL;
    case ERASE_FLASH:
        return address + length * ROW <= sizeof flash ? flash + address : NULL;
    case READ_EEDATA: case WRITE_EEDATA:
        return address + length <= sizeof eeprom ? eeprom + address : NULL;
    case READ_CONFIG: case WRITE_CONFIG:
        return address >= 0x300000 && address + length <= 0x300000 + sizeof config ? config + address - 0x300000 : NULL;
    }
    return NULL;
}

/* Sets the answer to one packet; a packet that it can't carry out gets none. */
static void bootloader(const unsigned char *packet, DWORD length)
{
    DWORD i, count, address;
    unsigned char *target;
    answer_length = 0;
    if (length >= 1 && packet[0] == RESET)
    {
        setenv("PIC_STUB_MODE", "user", 1);
        return;
    }
    if (length < HEADER) return;
    count = packet[1];
    address = packet[2] | packet[3] << 8 | (DWORD)packet[4] << 16;
    target = memory(packet[0], address, count);
    if (target == NULL) return;
    switch (packet[0])
    {
    case READ_FLASH: case READ_EEDATA: case READ_CONFIG:
        if (HEADER + count > sizeof answer) return;
        memcpy(answer, packet, HEADER);
        memcpy(answer + HEADER, target, count);
        answer_length = HEADER + count;
        return;
    case WRITE_FLASH: case WRITE_EEDATA: case WRITE_CONFIG:
        if (length < HEADER + count) return;
        for (i = 0; i < count; i++)
            /* Flash bits can only be cleared by a write; EEPROM, ID and config bytes are overwritten. */
            target[i] = target >= flash && target < flash + sizeof flash ? target[i] & packet[HEADER + i] : packet[HEADER + i];
        break;
    case ERASE_FLASH:
        memset(target, 0xFF, count * ROW);
        break;
    }
    answer[0] = packet[0];
    answer_length = 1;
}

DWORD _MPUSBGetDeviceCount(const char *pVID_PID)
{
    return strcmp(pVID_PID, present()) == 0 ? 1 : 0;
}

void *_MPUSBOpen(DWORD instance, const char *pVID_PID, const char *pEP, DWORD dwDir, DWORD dwReserved)
{
    if (instance != 0 || dwDir > 1 || strcmp(pVID_PID, present()) != 0)
        return INVALID_HANDLE_VALUE;
    return &pipes[dwDir];
}

DWORD _MPUSBWrite(void *handle, const unsigned char *pData, DWORD dwLen, DWORD *pLength, DWORD dwMilliseconds)
{
    if (!booted(handle, 0)) return 0;
    bootloader(pData, dwLen);
    *pLength = dwLen;
    return 1;
}

DWORD _MPUSBRead(void *handle, unsigned char *pData, DWORD dwLen, DWORD *pLength, DWORD dwMilliseconds)
{
    if (!booted(handle, 1) || answer_length == 0) return 0;
    *pLength = answer_length < dwLen ? answer_length : dwLen;
    memcpy(pData, answer, *pLength);
    answer_length = 0;
    return 1;
}

DWORD _MPUSBClose(void *handle)
{
    return handle == &pipes[0] || handle == &pipes[1];
}
