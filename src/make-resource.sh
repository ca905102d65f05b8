#!/bin/sh
# Makes obj/Resource.designer.cs from Resources/ with aapt. aapt wants lower-case file names, so the
# resources are copied lower-cased; layouts and drawables get their file names' casing back.
set -e
cd "$(dirname "$0")"
out=obj/res
rm -rf "$out"
mkdir -p "$out/gen"
for f in Resources/*/*; do
    d="$out/res/$(basename "$(dirname "$f")")"
    mkdir -p "$d"
    cp "$f" "$d/$(basename "$f" | tr 'A-Z' 'a-z')"
done
aapt package -f -m -M Properties/AndroidManifest.xml -S "$out/res" -J "$out/gen" --output-text-symbols "$out" \
    -I /usr/share/android-framework-res/framework-res.apk
ls Resources/layout Resources/drawable | sed -n 's/\.[a-z]*$//p' > "$out/names"
awk 'NR == FNR { name[tolower($0)] = $0; next }
    { kind = toupper(substr($2, 1, 1)) substr($2, 2); n = ($3 in name) ? name[$3] : $3
      body[kind] = body[kind] "            public const int " n " = " $4 ";\n" }
    END { print "namespace ActionRadar.Droid\n{\n    public partial class Resource\n    {"
          for (kind in body) printf "        public partial class %s\n        {\n%s        }\n", kind, body[kind]
          print "    }\n}" }' "$out/names" "$out/R.txt" > obj/Resource.designer.cs
