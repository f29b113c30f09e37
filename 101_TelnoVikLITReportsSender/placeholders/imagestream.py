#!/usr/bin/env python3
"""Writes the base64 of a serialized System.Windows.Forms.ImageListStreamer holding N blank (fully transparent) images of
SIZE x SIZE pixels, as a form's .resx keeps an ImageList's "ImageStream" (mimetype application/x-microsoft.net.object.
binary.base64). Mono cannot serialize an ImageListStreamer itself (its GetObjectData fails), but reads one: the
BinaryFormatter record of the class with its one member "Data", the bytes "MSFt" and then, run-length coded in
(count, byte) pairs, the image list as comctl32 writes it: the 28-byte ILHEAD ("IL", version 0x101, the count, the
columns, the image size, CLR_NONE, ILC_COLOR32) and one 32-bit bitmap four images wide.
Usage: imagestream.py [N [SIZE]]"""
import base64
import struct
import sys


def image_list(count, size):
    columns = 4
    rows = max(1, (count + columns - 1) // columns)
    width, height = columns * size, rows * size
    pixels = bytes(width * height * 4)
    # comctl32 keeps in bfSize the headers' length only; the pixels' length is in biSizeImage.
    bitmap = (struct.pack('<2sIHHI', b'BM', 14 + 40, 0, 0, 14 + 40) +
              struct.pack('<IiiHHIIiiII', 40, width, height, 1, 32, 0, len(pixels), 0, 0, 0, 0) + pixels)
    head = struct.pack('<HHHHHHHIH4h', 0x4C49, 0x101, count, count, columns, size, size, 0xFFFFFFFF, 0x20, -1, -1, -1, -1)
    return head + bitmap


def run_length(data):
    out = bytearray()
    i = 0
    while i < len(data):
        run = 1
        while i + run < len(data) and run < 255 and data[i + run] == data[i]:
            run += 1
        out += bytes((run, data[i]))
        i += run
    return bytes(out)


def prefixed(text):
    raw = text.encode('utf-8')
    length, out = len(raw), bytearray()
    while True:
        byte = length & 0x7F
        length >>= 7
        out.append(byte | (0x80 if length else 0))
        if not length:
            return bytes(out) + raw


def binary_formatted(data):
    library = 'System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089'
    return (struct.pack('<biiii', 0, 1, -1, 1, 0) +                                   # header: root object 1
            struct.pack('<bi', 12, 2) + prefixed(library) +                            # the library, id 2
            struct.pack('<bi', 5, 1) + prefixed('System.Windows.Forms.ImageListStreamer') +
            struct.pack('<i', 1) + prefixed('Data') + bytes((7, 2)) + struct.pack('<i', 2) +  # one member: byte[]
            struct.pack('<bi', 9, 3) +                                                 # its value: object 3
            struct.pack('<biib', 15, 3, len(data), 2) + data +                         # the byte array, id 3
            bytes((11,)))                                                             # end


if __name__ == '__main__':
    count = int(sys.argv[1]) if len(sys.argv) > 1 else 10
    size = int(sys.argv[2]) if len(sys.argv) > 2 else 24
    print(base64.b64encode(binary_formatted(b'MSFt' + run_length(image_list(count, size)))).decode('ascii'))
