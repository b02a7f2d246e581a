#!/usr/bin/env python3
"""Stand-in for the external update manager (VELVAREN) that the launcher's PatchManager runs.

Install it where InstallationInfo.EADMExePath points: <Install Dir>/Support/EADM/eadm-installer.exe
(a copy or symlink, executable). It serves the patches listed in patches.txt beside it (or in the
file $UPDATEMANAGER_PATCHES names), one per line: <0|1 client update><TAB><name><TAB><description,
text or URL>. Each install request is appended to installed.txt beside the patches file as
<restart command><TAB><name>[<TAB><name>...].

  -connect                          exit 0 when the patches file is readable
  -list                             print the patches, exit 0
  -install -restart <cmd> <name>... record the request and print Started (Error for an unknown
                                    name); it installs nothing and does not run <cmd>
"""
import os
import sys

here = os.path.dirname(os.path.abspath(sys.argv[0]))
patches_file = os.environ.get("UPDATEMANAGER_PATCHES") or os.path.join(here, "patches.txt")
record_file = os.path.join(os.path.dirname(patches_file), "installed.txt")


def read_patches():
    patches = []
    with open(patches_file, encoding="utf-8") as f:
        for line in f:
            fields = line.rstrip("\r\n").split("\t", 2)
            if len(fields) == 3 and fields[0] in ("0", "1"):
                patches.append(fields)
    return patches


def main(args):
    try:
        patches = read_patches()
    except OSError as e:
        print("cannot read %s: %s" % (patches_file, e), file=sys.stderr)
        return 2
    if args == ["-connect"]:
        return 0
    if args == ["-list"]:
        for p in patches:
            print("\t".join(p))
        return 0
    if len(args) >= 4 and args[:2] == ["-install", "-restart"]:
        known = {p[1] for p in patches}
        names = args[3:]
        if not all(n in known for n in names):
            print("Error")
            return 1
        with open(record_file, "a", encoding="utf-8") as f:
            f.write("\t".join([args[2]] + names) + "\n")
        print("Started")
        return 0
    print("usage: -connect | -list | -install -restart <cmd> <name>...", file=sys.stderr)
    return 2


if __name__ == "__main__":
    sys.exit(main(sys.argv[1:]))
