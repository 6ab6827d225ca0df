#!/usr/bin/env python3
"""Recomputes the lower part of Game/excluded.txt: keeps the part above the marker line, then builds the game again
and again, leaving out every first-commit file that has an error, until the build is clean.
Run from the repository root: python3 Game/prune.py"""
import glob, os, re, subprocess, sys

root = os.getcwd()
lst = os.path.join(root, "Game", "excluded.txt")
MARK = "# Not compiling yet (recomputed by the build):"
pinned = open(lst, encoding="utf-8").read().split(MARK)[0].rstrip("\n").splitlines()
error = re.compile(r"^(.*?)\((\d+),(\d+)\): error (CS\d+): (.*?) \[")
left_out = set()

def write():
    with open(lst, "w", encoding="utf-8") as f:
        f.write("\n".join(pinned + ([""] if pinned else []) + [MARK] + sorted(left_out)) + "\n")

for it in range(40):
    write()
    for dll in glob.glob(os.path.join(root, "Game", "obj", "*", "*", "Chopin.dll")):
        os.remove(dll)  # a build skipped as up to date would look clean
    out = subprocess.run(["dotnet", "build", os.path.join(root, "Game", "Game.csproj"), "-v", "q", "-nologo", "-clp:NoSummary"],
                         capture_output=True, text=True).stdout
    bad, other = set(), set()
    for line in out.splitlines():
        m = error.match(line.strip())
        p = m and os.path.relpath(os.path.abspath(m.group(1)), root).replace(os.sep, "/")
        if p and (p.startswith("SELLEVIK/") or p.startswith("SELLEVIKChopinNetwork/")):
            bad.add(p)
        elif m or " error " in line:
            other.add(line.strip())
    if other:
        sys.exit("errors outside the first commit's files:\n" + "\n".join(sorted(other)[:200]))
    if not bad - left_out:
        if bad:
            sys.exit("stuck: " + " ".join(sorted(bad)[:20]))
        break
    left_out |= bad
    print(f"build {it + 1}: {len(left_out)} left out", flush=True)
write()
print(f"clean build; {len(left_out)} files not compiling yet")
