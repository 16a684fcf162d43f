#!/bin/sh
# The 3D PPT program: the Player beside this script, with the model scene and PreloadServer.
exec mono "$(dirname "$0")/Player.exe" --3dppt
