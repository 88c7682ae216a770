#!/usr/bin/env python3
"""Finds the src/ files that compile, and lists the others in src/Game.csproj as <Compile Remove> with a reason.

Starts from every file of src/, builds, leaves out each file that has an error, and repeats until the build passes
(a file whose only errors come from a file left out is left out too). Run from the repository root:
    python3 tools/exclusions.py
"""
import os, re, subprocess, sys

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
PROJ = os.environ.get("GAME_PROJECT", os.path.join(ROOT, "src", "Game.csproj"))
BEGIN, END = "  <!-- left out: begin -->", "  <!-- left out: end -->"
ERR = re.compile(r"^(?P<file>/[^(]+\.cs)\(\d+,\d+\): error (?P<code>CS\d+): (?P<msg>.*?) \[")

def write(removed):
    text = open(PROJ).read()
    text = re.sub(re.escape(BEGIN) + r".*?" + re.escape(END) + r"\n?", "", text, flags=re.S)
    lines = [BEGIN, "  <ItemGroup>"]
    for path in sorted(removed):
        reason = removed[path].replace("--", "-").replace("<", "(").replace(">", ")")
        lines.append(f'    <Compile Remove="{path}" /> <!-- {reason} -->')
    lines += ["  </ItemGroup>", END]
    text = text.replace("</Project>", "\n".join(lines) + "\n</Project>")
    open(PROJ, "w").write(text)

def build():
    env = dict(os.environ, BUILD_ROOT=os.environ.get("BUILD_ROOT", "/tmp/build_exclusions"))
    out = subprocess.run(["dotnet", "build", PROJ, "-nologo", "-clp:NoSummary"], cwd=ROOT, env=env,
                         capture_output=True, text=True).stdout
    errors = {}
    for line in out.splitlines():
        m = ERR.match(line.strip())
        if m:
            errors.setdefault(os.path.relpath(m["file"], ROOT), f'{m["code"]}: {m["msg"]}'[:160])
    return out, errors

def main():
    removed = {}
    write(removed)
    while True:
        out, errors = build()
        stub_errors = [f for f in errors if not f.startswith("src/")]
        if stub_errors:
            sys.exit("the stand-ins don't build: " + ", ".join(stub_errors[:5]))
        if not errors:
            if "error" in out and "Build succeeded" not in out:
                sys.exit(out[-3000:])
            break
        for f, reason in errors.items():
            removed[os.path.relpath(os.path.join(ROOT, f), os.path.join(ROOT, "src"))] = reason
        write(removed)
        print(f"{len(removed)} left out", flush=True)
    total = sum(1 for d, _, fs in os.walk(os.path.join(ROOT, "src")) for f in fs if f.endswith(".cs"))
    print(f"done: {total - len(removed)} of {total} files compile")

main()
