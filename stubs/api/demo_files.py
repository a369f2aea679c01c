#!/usr/bin/env python3
"""Lays out a demo files folder for stubs/api/server.py (the file host's stand-in):

  starbound/version.json   the instance pack's version file (Updater.Models.ModelVersion)
  starbound/instances.zip  the pack: instances/version.json and instances/<name>/instance.json for two
  terraria/ModPack.zip     the tModLoader pack named in data.json's releases

Usage: python3 demo_files.py FOLDER BASE_URL   (BASE_URL: the server's address, e.g. http://127.0.0.1:8765/)
"""
import json
import os
import sys
import zipfile

INSTANCES = {
    "vanilla": {
        "info": {"name": "Vanilla+", "ordre": 2, "windowTitle": "Starbound - Vanilla+"},
        "savePath": "inst:/storage/",
        "assetSources": ["inst:/mods/", "sb:/mods/"],
    },
    "destiny": {
        "info": {"name": "Destiny", "ordre": 1},
        "assetSources": ["sb:/mods/", {"type": "workshop", "blacklist": ["729480149"]}],
    },
}


def main(folder, base_url):
    os.makedirs(os.path.join(folder, "starbound"), exist_ok=True)
    os.makedirs(os.path.join(folder, "terraria"), exist_ok=True)
    with zipfile.ZipFile(os.path.join(folder, "starbound", "instances.zip"), "w") as pack:
        pack.writestr("instances/version.json", json.dumps({"version": 1}))
        for name, instance in INSTANCES.items():
            pack.writestr(f"instances/{name}/instance.json", json.dumps(instance, indent=2))
            pack.writestr(f"instances/{name}/mods/README.txt", f"Mods of the {name} instance.\n")
    version = {"version": 1, "Folder": [{"Path": "instances", "version": 1, "Type": "Zip", "Out": "instances",
                                         "Clean": True, "Url": base_url + "files/starbound/instances.zip"}]}
    with open(os.path.join(folder, "starbound", "version.json"), "w") as f:
        json.dump(version, f, indent=2)
    with zipfile.ZipFile(os.path.join(folder, "terraria", "ModPack.zip"), "w") as pack:
        pack.writestr("ModPack/enabled.json", json.dumps(["CalamityMod", "MagicStorage"]))


if __name__ == "__main__":
    main(sys.argv[1], sys.argv[2])
