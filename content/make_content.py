#!/usr/bin/env python3
"""Writes the demo XACT content beside this script: Demo.xgs (global settings), Demo.xwb (in-memory
wave bank), DemoStream.xwb (streaming wave bank) and Demo.xsb (sound bank over both banks).
No XACT authoring tool runs here, so the files are packed by hand; all values are little-endian."""
import math
import os
import struct

HERE = os.path.dirname(os.path.abspath(__file__))
FULL_VOLUME = 0xB4  # decodes to about 0 dB


def names_block(names):
    return b"".join(n.encode("ascii") + b"\0" for n in names)


def settings():
    categories = [("Global", 0xFFFF), ("Default", 0), ("Music", 0)]
    # (name, accessibility, initial, min, max); NumCueInstances must stay index 0.
    variables = [
        ("NumCueInstances", 0x0F, 0.0, 0.0, 1024.0),
        ("Distance", 0x0D, 0.0, 0.0, 3.4028234663852886e38),
        ("DopplerPitchScalar", 0x0D, 1.0, 0.0, 4.0),
        ("OrientationAngle", 0x0D, 0.0, -180.0, 180.0),
        ("SpeedOfSound", 0x09, 343.5, 0.0, 1e6),
        ("Intensity", 0x01, 0.5, 0.0, 1.0),
        ("Gain", 0x05, 1.0, 0.0, 1.0),
    ]
    cat_off = 77
    var_off = cat_off + 10 * len(categories)
    cat_index_off = var_off + 13 * len(variables)
    cat_names_off = cat_index_off + 6 * len(categories)
    cat_names = names_block(n for n, _ in categories)
    var_index_off = cat_names_off + len(cat_names)
    var_names_off = var_index_off + 6 * len(variables)

    out = b"XGSF" + struct.pack("<HHHQB", 46, 42, 0, 0, 3)
    out += struct.pack("<7H", len(categories), len(variables), 0, 0, 0, 0, 0)
    out += struct.pack("<11I", cat_off, var_off, cat_index_off, cat_index_off, var_index_off,
                       var_index_off, cat_names_off, var_names_off, 0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF)
    for _, parent in categories:
        out += struct.pack("<BHHBHBB", 255, 0, 0, 0, parent, FULL_VOLUME, 1)
    for _, acc, init, lo, hi in variables:
        out += struct.pack("<Bfff", acc, init, lo, hi)
    pos = cat_names_off
    for name, _ in categories:
        out += struct.pack("<IH", pos, 0xFFFF)
        pos += len(name) + 1
    out += cat_names
    pos = var_names_off
    for name, *_ in variables:
        out += struct.pack("<IH", pos, 0xFFFF)
        pos += len(name) + 1
    return out + names_block(n for n, *_ in variables)


def tone(frequency, rate, samples):
    return b"".join(struct.pack("<h", int(16383 * math.sin(2 * math.pi * frequency * i / rate)))
                    for i in range(samples))


def wave_bank(name, streaming, rate, waves):
    """waves: raw 16-bit mono PCM blobs."""
    alignment = 2048 if streaming else 4
    meta_off = 148
    data_start = -(-(meta_off + 24 * len(waves)) // alignment) * alignment
    entries, data = b"", b""
    mini_format = (1 << 2) | (rate << 5) | (2 << 23) | (1 << 31)
    for pcm in waves:
        data += b"\0" * (-len(data) % alignment)
        entries += struct.pack("<6I", (len(pcm) // 2) << 4, mini_format, len(data), len(pcm), 0, 0)
        data += pcm
    out = b"WBND" + struct.pack("<II", 46, 44)
    end_meta = meta_off + len(entries)
    out += struct.pack("<10I", 52, 96, meta_off, len(entries), end_meta, 0, end_meta, 0,
                       data_start, len(data))
    out += struct.pack("<II64sIIIIQ", 1 if streaming else 0, len(waves), name.encode("ascii"),
                       24, 64, alignment, 0, 0)
    out += entries
    return out + b"\0" * (data_start - len(out)) + data


def sound_bank():
    bank_names = ["Demo", "DemoStream"]
    # (cue name, category, wave index, wave bank index)
    cues = [("Tone", 1, 0, 0), ("Chime", 1, 1, 0), ("Theme", 2, 0, 1)]
    bank_names_off = 74 + 64
    sound_off = bank_names_off + 64 * len(bank_names)
    cue_off = sound_off + 12 * len(cues)
    cue_names_off = cue_off + 5 * len(cues)
    cue_names = names_block(c[0] for c in cues)

    out = b"SDBK" + struct.pack("<HHHQB", 46, 43, 0, 0, 1)
    out += struct.pack("<HHHHBHHH", len(cues), 0, 0, 0, len(bank_names), len(cues),
                       len(cue_names), 0)
    out += struct.pack("<10i", cue_off, -1, cue_names_off, -1, -1, -1, bank_names_off, -1, -1,
                       sound_off)
    out += struct.pack("<64s", b"Demo")
    for bank in bank_names:
        out += struct.pack("<64s", bank.encode("ascii"))
    for _, category, wave, bank in cues:
        out += struct.pack("<BHBhBHHB", 0, category, FULL_VOLUME, 0, 0, 12, wave, bank)
    for i in range(len(cues)):
        out += struct.pack("<BI", 0x04, sound_off + 12 * i)
    return out + cue_names


def main():
    files = {
        "Demo.xgs": settings(),
        "Demo.xwb": wave_bank("Demo", False, 44100,
                              [tone(440, 44100, 22050), tone(660, 44100, 22050)]),
        "DemoStream.xwb": wave_bank("DemoStream", True, 22050, [tone(330, 22050, 33075)]),
        "Demo.xsb": sound_bank(),
    }
    for name, data in files.items():
        with open(os.path.join(HERE, name), "wb") as f:
            f.write(data)
        print(name, len(data), "bytes")


if __name__ == "__main__":
    main()
